/*
 * Holds a filter expression and lists of navigation paths to include, given as expressions or
 * strings, for a consumer to apply to a query. Subclasses add paths through the protected
 * AddInclude overloads. IsSatisfiedBy tests the same criteria against a single entity in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace NortaVio.DSS.Common.Utils.Specifications
{
    public abstract class BaseSpecification<T> : ISpecification<T>
    {
        public BaseSpecification(Expression<Func<T, bool>> criteria)
        {
            Criteria = criteria;
        }

        public Expression<Func<T, bool>> Criteria { get; }

        public List<Expression<Func<T, object>>> Includes { get; } = new List<Expression<Func<T, object>>>();

        public List<string> IncludeStrings { get; } = new List<string>();


        protected virtual void AddInclude(Expression<Func<T, object>> includeExpression)
        {
            if (includeExpression == null)
                throw new ArgumentNullException(nameof(includeExpression));
            Includes.Add(includeExpression);
        }

        protected virtual void AddInclude(string includeString)
        {
            if (string.IsNullOrEmpty(includeString))
                throw new ArgumentException("message", nameof(includeString));
            IncludeStrings.Add(includeString);
        }

        public bool IsSatisfiedBy(T entity)
        {
            // Wraps the entity in a one-element IQueryable, so that Any can take the expression
            // tree as it is. A null Criteria throws here.
            return new T[] { entity }.AsQueryable<T>().Any(Criteria);
        }
    }
}
