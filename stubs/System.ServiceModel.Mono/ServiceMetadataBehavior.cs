// Stand-in for System.ServiceModel.Description.ServiceMetadataBehavior where Mono lacks a member:
// Mono 6.8's MetadataExporter has no PolicyVersion property (MissingMethodException). Compiled as
// source into NortaVio.DSS.MonitoringTool (CS0436 binds the service to it); the work is done by the
// framework's own ServiceMetadataBehavior, and PolicyVersion reaches its exporter where the runtime has it.
extern alias SSM;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Real = SSM::System.ServiceModel.Description;

namespace System.ServiceModel.Description
{
    public class ServiceMetadataBehavior : IServiceBehavior
    {
        private readonly Real.ServiceMetadataBehavior behavior = new Real.ServiceMetadataBehavior();

        public ServiceMetadataBehavior()
        {
            this.MetadataExporter = new MetadataExporter(this.behavior);
        }

        public bool HttpGetEnabled
        {
            get { return this.behavior.HttpGetEnabled; }
            set { this.behavior.HttpGetEnabled = value; }
        }

        public MetadataExporter MetadataExporter { get; }

        void IServiceBehavior.AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
            => ((IServiceBehavior)this.behavior).AddBindingParameters(serviceDescription, serviceHostBase, endpoints, bindingParameters);

        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            => ((IServiceBehavior)this.behavior).ApplyDispatchBehavior(serviceDescription, serviceHostBase);

        void IServiceBehavior.Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
            => ((IServiceBehavior)this.behavior).Validate(serviceDescription, serviceHostBase);
    }

    public class MetadataExporter
    {
        private readonly Real.ServiceMetadataBehavior behavior;

        internal MetadataExporter(Real.ServiceMetadataBehavior behavior)
        {
            this.behavior = behavior;
        }

        public PolicyVersion PolicyVersion
        {
            set
            {
                var exporter = this.behavior.MetadataExporter;
                exporter.GetType().GetProperty(nameof(PolicyVersion))?.GetSetMethod()?.Invoke(exporter, new object[] { value });
            }
        }
    }
}
