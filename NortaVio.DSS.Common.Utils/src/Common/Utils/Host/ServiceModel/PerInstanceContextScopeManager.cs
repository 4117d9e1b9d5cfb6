/*
 * Keeps LightInject's current scope on the WCF InstanceContext of the running operation instead of
 * on the thread, so one scope lasts as long as the service instance. Reading and writing
 * CurrentScope both need OperationContext.Current and throw InvalidOperationException outside a
 * WCF operation. The scope is stored in a DssScopeManagerInstanceContextExtension, which is
 * attached to the instance context the first time a scope is set.
 */
using System;
using System.ServiceModel;

namespace NortaVio.DSS.Common.Utils.Host.ServiceModel
{
    public class PerInstanceContextScopeManager : LightInject.ScopeManager
    {
        public PerInstanceContextScopeManager(LightInject.IServiceFactory serviceFactory) : base(serviceFactory)
        {
        }

        public override LightInject.Scope CurrentScope
        {
            get
            {
                return GetScope();
            }

            set
            {
                SetScope(value);
            }
        }

        /// <summary>
        /// Returns null when no extension or no scope has been stored yet. The stored scope goes
        /// through the base helper GetThisScopeOrFirstValidAncestor, so the result can be an
        /// ancestor of the stored scope.
        /// </summary>
        private LightInject.Scope GetScope()
        {
            if (OperationContext.Current == null)
            {
                throw new InvalidOperationException("Unable to start a new scope without ServiceModel OperationContext");
            }

            var extension = OperationContext.Current.InstanceContext.Extensions.Find<DssScopeManagerInstanceContextExtension>();
            if (extension != null && extension.Scope != null)
            {
                return this.GetThisScopeOrFirstValidAncestor(extension.Scope);
            }

            return null;
        }

        /// <summary>
        /// Adds the extension only on the first set for an instance context and afterwards just
        /// replaces its scope; setting null keeps the extension, and GetScope then returns null.
        /// </summary>
        private void SetScope(LightInject.Scope scope)
        {
            if (OperationContext.Current == null)
            {
                throw new InvalidOperationException("Unable to start a new scope without ServiceModel OperationContext");
            }

            var instanceContext = OperationContext.Current.InstanceContext;
            var extension = instanceContext.Extensions.Find<DssScopeManagerInstanceContextExtension>();
            if (extension == null)
            {
                extension = new DssScopeManagerInstanceContextExtension(scope);
                instanceContext.Extensions.Add(extension);
            }
            else
            {
                extension.Scope = scope;
            }
        }
    }
}
