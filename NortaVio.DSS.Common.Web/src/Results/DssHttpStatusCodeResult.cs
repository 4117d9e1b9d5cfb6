#region Using Directives

using System.Net;
using System.Web.Mvc;

#endregion

namespace NortaVio.DSS.Common.Web.Results {
    /// <summary>
    /// Class DssHttpStatusCodeResult.
    /// Implements <see cref="HttpStatusCodeResult" />
    /// </summary>
    /// <seealso cref="HttpStatusCodeResult" />
    public class DssHttpStatusCodeResult : HttpStatusCodeResult {
        /// <summary>
        /// The sub status
        /// </summary>
        private readonly int subStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="DssHttpStatusCodeResult" /> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="subStatus">The sub status.</param>
        public DssHttpStatusCodeResult(int statusCode, int subStatus)
            : base(statusCode) {
            // The sub-status is only stored here; it reaches the response in ExecuteResult, after
            // the base result has set the main status code.
            this.subStatus = subStatus;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DssHttpStatusCodeResult" /> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="subStatus">The sub status.</param>
        public DssHttpStatusCodeResult(HttpStatusCode statusCode, int subStatus)
            : base(statusCode) {
            this.subStatus = subStatus;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DssHttpStatusCodeResult" /> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="subStatus">The sub status.</param>
        /// <param name="statusDescription">The status description.</param>
        public DssHttpStatusCodeResult(HttpStatusCode statusCode, int subStatus, string statusDescription)
            : base(statusCode, statusDescription) {
            this.subStatus = subStatus;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DssHttpStatusCodeResult" /> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="subStatus">The sub status.</param>
        /// <param name="statusDescription">The status description.</param>
        public DssHttpStatusCodeResult(int statusCode, int subStatus, string statusDescription)
            : base(statusCode, statusDescription) {
            this.subStatus = subStatus;
        }

        /// <summary>
        /// When overridden in a derived class, executes the result by using the specified controller context.
        /// </summary>
        /// <param name="context">
        /// The controller context, which encapsulates information about the current HTTP request.
        /// </param>
        public override void ExecuteResult(ControllerContext context) {
            // The base call runs first so it sets StatusCode and StatusDescription; the sub-status
            // written afterwards pairs with them, e.g. 403 with sub-status 7 is logged by IIS as
            // 403.7.
            base.ExecuteResult(context);
            // A context without a response, as in some test doubles, still gets the main status
            // from the base call and only skips the sub-status.
            if (context.HttpContext.Response != null) {
                context.HttpContext.Response.SubStatusCode = subStatus;
            }
        }
    }
}
