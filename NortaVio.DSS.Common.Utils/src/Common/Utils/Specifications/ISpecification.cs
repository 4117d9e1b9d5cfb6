using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace NortaVio.DSS.Common.Utils.Specifications
{
    /// <summary>
    /// Defines the <see cref="ISpecification{T}" />.
    /// </summary>
    /// <typeparam name="T">.</typeparam>
    public interface ISpecification<T>
    {
        /// <summary>
        /// Gets the Criteria.
        /// </summary>
        Expression<Func<T, bool>> Criteria { get; }

        /// <summary>
        /// Gets the IncludeStrings.
        /// </summary>
        List<string> IncludeStrings { get; }

        /// <summary>
        /// Gets the Includes.
        /// </summary>
        List<Expression<Func<T, object>>> Includes { get; }

        /// <summary>
        /// IsSatisfiedBy.
        /// </summary>
        /// <param name="entity">entity.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool IsSatisfiedBy(T entity);
    }
}
