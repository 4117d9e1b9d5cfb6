using System;

namespace NortaVio.DSS.Common.Utils.Host.ServiceModel
{
  /// <summary>
  /// Базовый хост для сервис-сайтов.
  /// </summary>
  internal abstract class ServiceModelServiceHostBuilderBase : ServiceHostBuilderBase, IServiceModelServiceHostBuilder
  {
    public DssServiceHostBase Host { get; private set; }

    public virtual void Attach(DssServiceHostBase host)
    {
      // Attach subscribes new handlers on every call, so attaching twice raises OnOpened and
      // OnClosed twice per event.
      Host = host ?? throw new ArgumentNullException(nameof(host));

      Host.Opened += (sender, args) => OnOpened();
      Host.Closed += (sender, args) => OnClosed();
    }

    /// <summary>
    /// Запуск конструктора сервера (вызывается фабрикой хостов); задается в наследниках.
    /// </summary>
    public abstract void Start();
  }
}
