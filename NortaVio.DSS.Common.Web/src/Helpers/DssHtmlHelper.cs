#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;

#endregion

namespace NortaVio.DSS.Common.Web.Helpers {
    /// <summary>
    /// Dss Html helper
    /// </summary>
    public static class DssHtmlHelper {

        /// <summary>
        /// Ajaxes the layout.
        /// </summary>
        /// <param name="helper">The helper.</param>
        /// <param name="layout">The layout.</param>
        /// <returns>System.String.</returns>
        public static string AjaxLayout(this HtmlHelper helper, string layout) {
            // Ajax requests get a null layout so that only the partial markup is returned and no
            // second page shell is nested into the existing page.
            return helper.ViewContext.HttpContext.Request.IsAjaxRequest() ? null : layout;
        }

        /// <summary>
        /// Bs the check box for.
        /// </summary>
        /// <typeparam name="TModel">The type of the t model.</typeparam>
        /// <param name="helper">The helper.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>MvcHtmlString.</returns>
        public static MvcHtmlString BsCheckBoxFor<TModel>(
            this HtmlHelper<TModel> helper,
            Expression<Func<TModel, bool>> expression)
        {
            return BsCheckBoxFor(helper, expression, null, true, true);
        }

        /// <summary>
        /// Bs the check box for.
        /// </summary>
        /// <typeparam name="TModel">The type of the t model.</typeparam>
        /// <param name="helper">The helper.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="inForm">if set to <c>true</c> [in form].</param>
        /// <param name="horizontalForm">if set to <c>true</c> [horizontal form].</param>
        /// <returns>MvcHtmlString.</returns>
        public static MvcHtmlString BsCheckBoxFor<TModel>(
            this HtmlHelper<TModel> helper,
            Expression<Func<TModel, bool>> expression,
            bool inForm,
            bool horizontalForm)
        {
            return BsCheckBoxFor(helper, expression, null, inForm, horizontalForm);
        }

        /// <summary>
        /// Bs the check box for.
        /// </summary>
        /// <typeparam name="TModel">The type of the t model.</typeparam>
        /// <param name="helper">The helper.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="htmlAttributes">The HTML attributes.</param>
        /// <param name="inForm">if set to <c>true</c> [in form].</param>
        /// <param name="horizontalForm">if set to <c>true</c> [horizontal form].</param>
        /// <returns>MvcHtmlString.</returns>
        public static MvcHtmlString BsCheckBoxFor<TModel>(
            this HtmlHelper<TModel> helper,
            Expression<Func<TModel, bool>> expression,
            object htmlAttributes,
            bool inForm,
            bool horizontalForm)
        {
            return BsCheckBoxFor(
                helper,
                expression,
                HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes),
                inForm,
                horizontalForm);
        }

        /// <summary>
        /// Bs the check box for.
        /// </summary>
        /// <typeparam name="TModel">The type of the t model.</typeparam>
        /// <param name="helper">The helper.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="htmlAttributes">The HTML attributes.</param>
        /// <param name="inForm">if set to <c>true</c> [in form].</param>
        /// <param name="horizontalForm">if set to <c>true</c> [horizontal form].</param>
        /// <returns>MvcHtmlString.</returns>
        public static MvcHtmlString BsCheckBoxFor<TModel>(
            this HtmlHelper<TModel> helper,
            Expression<Func<TModel, bool>> expression,
            IDictionary<string, object> htmlAttributes,
            bool inForm,
            bool horizontalForm) {
            // CheckBoxFor is always given a dictionary, even when the caller passed no attributes.
            htmlAttributes = htmlAttributes ?? new Dictionary<string, object>();
            // The hidden field that CheckBoxFor emits next to the input stays inside this string,
            // so an unchecked box still posts false.
            var checkbox = helper.CheckBoxFor(expression, htmlAttributes).ToString();
            if (!inForm) {
                // Outside a form the bare input is returned with no label or Bootstrap wrapper.
                return new MvcHtmlString(checkbox);
            }
            // This returns null for anything that is not a direct property access, such as a
            // method call or a negation, and the DisplayName call below then throws; the in-form
            // overloads therefore need a plain property expression.
            var propertyInfo = expression.GetPropertyInfo();
            // The input sits inside the label so that clicking the text toggles the box; the
            // display name is added as raw, unencoded HTML.
            var label = new TagBuilder("label") {InnerHtml = checkbox + propertyInfo.DisplayName()};
            var checkboxContent = new TagBuilder("div");
            checkboxContent.AddCssClass("checkbox");
            checkboxContent.InnerHtml = label.ToString();
            // In a horizontal form the box is offset by the two-column label width to line up with
            // the other inputs, e.g. offset 2 plus width 10 fills the 12-column row.
            if (horizontalForm) {
                var rightPane = new TagBuilder("div");
                rightPane.AddCssClass("col-sm-offset-2 col-sm-10");
                rightPane.InnerHtml = checkboxContent.ToString();
                var form = new TagBuilder("div");
                form.AddCssClass("form-group");
                form.InnerHtml = rightPane.ToString();
                checkbox = form.ToString();
            }
            else {
                checkbox = checkboxContent.ToString();
            }
            return new MvcHtmlString(checkbox);
        }

        /// <summary>
        /// Gets the property information of the member expression.
        /// </summary>
        /// <typeparam name="TModel">The type of the t model.</typeparam>
        /// <typeparam name="TValue">The type of the t value.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>PropertyInfo or <c>null</c> if the expression is not a property access.</returns>
        public static PropertyInfo GetPropertyInfo<TModel, TValue>(this Expression<Func<TModel, TValue>> expression) {
            var memberExpression = expression.Body as MemberExpression;
            if (memberExpression == null) {
                return null;
            }
            // A field access also yields a MemberExpression, but its member is not a PropertyInfo,
            // so null comes back here as well.
            return memberExpression.Member as PropertyInfo;
        }

        /// <summary>
        /// Gets the display name of the property.
        /// </summary>
        /// <param name="prop">The property.</param>
        /// <returns>Name from <see cref="DisplayAttribute" /> or the property name.</returns>
        public static string DisplayName(this PropertyInfo prop) {
            var display = prop.Attribute<DisplayAttribute>();
            if (display == null) {
                return prop.Name;
            }
            // When a DisplayAttribute exists but has no Name set, this returns null rather than
            // falling back to the property name.
            return display.Name;
        }

        /// <summary>
        /// Gets the first attribute of the specified type.
        /// </summary>
        /// <typeparam name="TAttribute">The type of the t attribute.</typeparam>
        /// <param name="prop">The member.</param>
        /// <returns>The attribute or default value.</returns>
        public static TAttribute Attribute<TAttribute>(this MemberInfo prop) {
            // Passing true also searches attributes inherited from base declarations.
            return prop.GetCustomAttributes(true).OfType<TAttribute>().FirstOrDefault();
        }
    }
}
