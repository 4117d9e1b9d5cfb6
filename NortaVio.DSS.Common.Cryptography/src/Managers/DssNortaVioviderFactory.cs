/*
 * Creates crypto provider objects from stored descriptions by loading the provider type through
 * reflection, checking it and invoking one of its constructors. Each public method first looks up
 * cached type metadata by the type description's ID and, on a miss, builds and caches it with
 * ResolveProviderType. CreateFromDescription and Unregister use the three-argument constructor
 * (name, type, settings) for a provider that already exists. Register uses the parameterless
 * constructor and lets the new instance register itself. Copy builds the source through
 * CreateFromDescription, asks it to copy itself under a new name and then closes the source.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Permissions;
using System.Security.Principal;

using NortaVio.DSS.Common.Utils;

#pragma warning disable 419

namespace NortaVio.DSS.Common.Cryptography.Managers {
    using System.Reflection;
    using NortaVio.DSS.Common.Cryptography.Data;
    using NortaVio.DSS.Common.Cryptography.Enums;
    using NortaVio.DSS.Common.Cryptography.Interfaces;
    using NortaVio.DSS.Common.Cryptography.Properties;
    using NortaVio.DSS.Common.Utils;

    internal class DssNortaVioviderFactory {
        
        //this is DSS side assembly resolver 
        //this needs for resolving all required assemblies,
        //because crypto provider assemblies are not located in application GAC or App.Domain.BaseFolder
        private Func<AssemblyName, Assembly> assemblyResolverIntrenal;
        /// <summary>
        /// May be null: the only use is a null-conditional call, so without a logger failures are
        /// still thrown but not logged.
        /// </summary>
        private INortaVioviderManagerLogger logger;
        
        /// <summary>
        /// Every resolved type must implement this interface, or ResolveProviderType rejects it.
        /// </summary>
        private readonly Type dssProviderInterfaceType = typeof(IDSSCryptProvider);
        /// <summary>
        /// Implementing this interface is optional; it only sets the flag that Copy checks.
        /// </summary>
        private readonly Type dssCopyProviderInterfaceType = typeof(IDSSCopyProvider);
        

        /// <summary>
        /// Cache entry for one resolved provider type: its two required constructors and whether it
        /// supports copying.
        /// </summary>
        private class ProviderTypeMetadata {
            public Type type;
            public ConstructorInfo ctrInfo;
            public ConstructorInfo ctrDefaultInfo;
            public bool isCopyInterfaceSupported;
        }
        
        /// <summary>
        /// Keyed by the type description's ID, not by its type name. Entries are only added, never
        /// removed, so a type is resolved at most once per ID once an add succeeds.
        /// </summary>
        private ConcurrentDictionary<int, ProviderTypeMetadata> providerTypeDict
            = new ConcurrentDictionary<int, ProviderTypeMetadata>();
        
     
        
        /// <summary>
        /// The resolver is passed to Type.GetType in ResolveProviderType, so provider assemblies
        /// outside the normal probing paths can still be loaded.
        /// </summary>
        internal DssNortaVioviderFactory(Func<AssemblyName, Assembly> assemblyResolver, INortaVioviderManagerLogger logger) {
            this.assemblyResolverIntrenal = assemblyResolver ?? throw new ArgumentNullException("assemblyResolver");
            this.logger = logger;
        }


        /// <summary>
        /// Leaves the resolver null, so Type.GetType falls back to default assembly loading.
        /// </summary>
        internal DssNortaVioviderFactory(INortaVioviderManagerLogger logger) {
            this.logger = logger;
        }

        /// <summary>
        /// Создает объект крипто-провайдера по дескриптору.
        /// </summary>
        [ReflectionPermission(SecurityAction.Assert, MemberAccess = true)]
        public IDSSCryptProvider CreateFromDescription(NortaVioviderDescription nortaVioviderDesc) {

            if (nortaVioviderDesc == null) {
                throw new ArgumentNullException("nortaVioviderDesc");
            }

            ProviderTypeMetadata metadata;
            // Two threads that miss at the same time may both resolve the type; TryAdd keeps only
            // the first entry, and each caller uses the equivalent metadata it built.
            if (!providerTypeDict.TryGetValue(nortaVioviderDesc.TypeDescription.ID, out metadata)) {
                metadata = ResolveProviderType(nortaVioviderDesc.TypeDescription);
            }

            // The order must match the constructor signature looked up in ResolveProviderType:
            // string, int, IDictionary.
            object[] paramObjectsList = new object[] { nortaVioviderDesc.Name, nortaVioviderDesc.Type, nortaVioviderDesc.Settings };
            try {
                
                //создаем объект крипто-провайдера с помощью рефлексии
                var prov = (IDSSCryptProvider)metadata.ctrInfo.Invoke(paramObjectsList);
                return prov;
                
            } catch(Exception ex) {
                // The failure is logged with the descriptor's identity before it is wrapped. The
                // constructor's own exception arrives wrapped in a TargetInvocationException from
                // Invoke.
                logger?.CreateProviderObjectFailed(
                    nortaVioviderDesc.ID, 
                    nortaVioviderDesc.Name, 
                    nortaVioviderDesc.Type, 
                    nortaVioviderDesc.GroupID,
                    ex);
                throw new DssNortaVioviderException(
                     String.Format(
                         Resources.ErrMsgNortaVioviderObjectCreateFail, 
                         nortaVioviderDesc.TypeDescription.AssemblyQualifiedTypeName, 
                         nortaVioviderDesc.ID), ex);
            }
        }

        [ReflectionPermission(SecurityAction.Assert, MemberAccess = true)]
        public IDSSCryptProvider Register(
            string providerName, 
            int providerType,
            IDictionary<NortaVioviderParam, string> settings,
            NortaVioviderTypeDescription typeDesc,
            DSSTransactionManager transMgr) {

            // An empty name is rejected the same way as a null name.
            if (String.IsNullOrEmpty(providerName)) {
                throw new ArgumentNullException("providerName");
            }

            if (typeDesc == null) {
                throw new ArgumentNullException("typeDesc");
            }

            // A null settings argument becomes an empty dictionary, so the provider's Register
            // always receives a dictionary.
            if (settings == null) {
                settings = new Dictionary<NortaVioviderParam, string>();
            }

            ProviderTypeMetadata metadata;
            if (!providerTypeDict.TryGetValue(typeDesc.ID, out metadata)) {
                metadata = ResolveProviderType(typeDesc);
            }

            try {
                // No name or settings exist yet, so the parameterless constructor is used and the
                // instance stores them itself in Register.
                var instance = (IDSSCryptProvider)metadata.ctrDefaultInfo.Invoke(null);
                // The manager is attached before Register, so registration runs with it in place.
                // A type that does not implement ITransactions throws here, and the catch below
                // wraps that error.
                if (transMgr != null) {
                    ((ITransactions)instance).Attach(transMgr);
                }
                instance.Register(providerName, providerType, settings);
                return instance;

            } catch (Exception ex) {
                // Any failure is reported with the type name only, because no provider ID exists
                // yet.
                throw new InvalidOperationException(
                    String.Format(
                        Resources.ErrMsgNortaVioviderObjectRegisterFail, 
                        typeDesc.AssemblyQualifiedTypeName), ex);
            }
        }

        /// <summary>
        /// Делает копию указанного провайдера под другим именем.
        /// </summary>
        [ReflectionPermission(SecurityAction.Assert, MemberAccess = true)]
        public IDSSCryptProvider Copy(
            NortaVioviderDescription source,
            string newProviderName,
            DSSTransactionManager transMgr) {

            if (source == null) {
                throw new ArgumentNullException("nortaVioviderDesc");
            }

            if (String.IsNullOrEmpty(newProviderName)) {
                throw new ArgumentNullException("newProviderName");
            }

            ProviderTypeMetadata metadata;
            if (!providerTypeDict.TryGetValue(source.TypeDescription.ID, out metadata)) {
                metadata = ResolveProviderType(source.TypeDescription);
            }

            // The support check comes before any instance is created, so a type without copy
            // support fails without being constructed.
            if (!metadata.isCopyInterfaceSupported) {
                throw new NotSupportedException(
                    String.Format(
                        Resources.ErrMsgNortaVioviderTypeNotSupportsCopyInterface, 
                        source.TypeDescription.AssemblyQualifiedTypeName));
            }

            // Construction errors surface here as the DssNortaVioviderException thrown by
            // CreateFromDescription.
            IDSSCryptProvider instance = CreateFromDescription(source);
            if (transMgr != null) {
                ((ITransactions)instance).Attach(transMgr);
            }
            
            // This cannot be null: the instance was built from the same cached type whose copy
            // flag was checked above.
            var copyInstance = instance as IDSSCopyProvider;

            try {

                return copyInstance.CopyProvider(newProviderName);

            } finally {
                // The source instance is closed whether the copy succeeds or throws. The returned
                // copy belongs to the caller.
                instance.Close();
            }
        }

        [ReflectionPermission(SecurityAction.Assert, MemberAccess = true)]
        public void Unregister(NortaVioviderDescription nortaVioviderDesc) {
            if (nortaVioviderDesc == null) {
                throw new ArgumentNullException("nortaVioviderDesc");
            }

            ProviderTypeMetadata metadata;
            if (!providerTypeDict.TryGetValue(nortaVioviderDesc.TypeDescription.ID, out metadata)) {
                metadata = ResolveProviderType(nortaVioviderDesc.TypeDescription);
            }

            // The construction matches CreateFromDescription, but failures here are not logged.
            object[] paramObjectsList = new object[] { nortaVioviderDesc.Name, nortaVioviderDesc.Type, nortaVioviderDesc.Settings };
            try {
                //создаем объект крипто-провайдера с помощью рефлексии
                var prov = (IDSSCryptProvider)metadata.ctrInfo.Invoke(paramObjectsList);
                // The nested try makes Close run even when Unregister throws; that exception then
                // reaches the outer catch.
                try {
                    prov.Unregister();
                } finally {
                    prov.Close();
                }

            } catch (Exception ex) {
                // Failures in construction, Unregister and Close are all wrapped in one
                // InvalidOperationException.
                throw new InvalidOperationException(
                     String.Format(
                         Resources.ErrMsgNortaVioviderObjectCreateFail,
                         nortaVioviderDesc.TypeDescription.AssemblyQualifiedTypeName,
                         nortaVioviderDesc.ID), ex);
            }
        }

        private ProviderTypeMetadata ResolveProviderType(NortaVioviderTypeDescription providerTypeDesc) {

            // The resolver loads the assembly. With throwOnError false, a missing type returns
            // null instead of throwing, and ignoreCase true matches the type name without regard
            // to case.
            var resolvedType = Type.GetType(
                providerTypeDesc.AssemblyQualifiedTypeName,
                assemblyResolverIntrenal,
                null,
                false,
                true);

            if(resolvedType == null) {
                throw new ArgumentException(String.Format(
                     Resources.ErrMsgNortaVioviderTypeNotFound,
                     providerTypeDesc.TypeName, 
                     providerTypeDesc.AssemblyName));
            }

            // Rules out interfaces, value types and other non-class types, which the constructor
            // lookups below cannot use.
            if (!resolvedType.IsClass) {
                throw new ArgumentException(String.Format(
                     Resources.ErrMsgNortaVioviderTypeIsNotClass,
                     providerTypeDesc.AssemblyQualifiedTypeName));
            }

            if(!dssProviderInterfaceType.IsAssignableFrom(resolvedType)) {
                throw new ArgumentException(String.Format(
                     Resources.ErrMsgNortaVioviderInterfaceNotImplemented,
                     providerTypeDesc.AssemblyQualifiedTypeName,
                     dssProviderInterfaceType.AssemblyQualifiedName));
            }

            bool isCopyInterfaceSupported = false;
            if (dssCopyProviderInterfaceType.IsAssignableFrom(resolvedType)) {
                isCopyInterfaceSupported = true;
            }

            //get crypto provider type constructor
            var ctrArgsTypeList = new Type[] { typeof(string), typeof(int), typeof(IDictionary<NortaVioviderParam, string>) };
            // NonPublic is included, so internal or private constructors are accepted; the callers
            // assert reflection MemberAccess permission so they can invoke them.
            var ctrInfo = resolvedType.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, 
                null, 
                ctrArgsTypeList, 
                null);

            if (ctrInfo == null) {
                throw new ArgumentException(String.Format(
                     Resources.ErrMsgNortaVioviderCtrNotFound,
                     resolvedType.AssemblyQualifiedName));
            }

            // Both constructors are required even when a caller uses only one of them, because one
            // cached entry serves every operation.
            var ctrDefaultInfo = resolvedType.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, 
                null, 
                new Type[] {}, 
                null);

            if (ctrDefaultInfo == null) {
                throw new ArgumentException(String.Format(
                     Resources.ErrMsgNortaVioviderCtrDefaultNotFound,
                     resolvedType.AssemblyQualifiedName));
            }

            //фабрика мета-классов крипто провайдеров c кэшированием результата
            var ret = new ProviderTypeMetadata() {
                ctrInfo = ctrInfo, 
                ctrDefaultInfo = ctrDefaultInfo, 
                type = resolvedType, 
                isCopyInterfaceSupported = isCopyInterfaceSupported
            };
            // If another thread already added this ID, TryAdd leaves that entry in place, and this
            // caller still returns its own equivalent metadata.
            providerTypeDict.TryAdd(providerTypeDesc.ID, ret);

            return ret;
        }
    }
}
