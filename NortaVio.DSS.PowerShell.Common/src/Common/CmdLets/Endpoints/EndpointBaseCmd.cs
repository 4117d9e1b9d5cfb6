/*
 * Provides the shared flow for endpoint cmdlets. BeginProcessingOverride resolves the instance
 * configuration manager once and requires it to implement IEndpointConfigurationProvider. Each
 * ProcessRecordOverride call then picks endpoints by the active parameter set: by name, by a piped
 * Endpoint object, or otherwise all of them. The endpoint descriptions are converted to
 * Objects.Endpoint values and handed to the subclass's ProcessEndpoints, and its result is written
 * to the pipeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using NortaVio.DSS.Common.Utils.Configuration;
using NortaVio.DSS.Common.Utils.Configuration.Endpoints;
using NortaVio.DSS.PowerShell.Common.Objects;

namespace NortaVio.DSS.PowerShell.Common.CmdLets.Endpoints
{
	/// <summary>
	/// Базовый класс для командлетов работы с конечными точками подключения шлюза.
	/// </summary>
	public abstract class EndpointBaseCmd : PSCmdletBase
	{
		/// <summary>
		/// Set in BeginProcessingOverride and read by every later call here and in subclasses, so
		/// none of them may run before it.
		/// </summary>
		internal IInstanceConfigurationManager cfgMgr;

		/// <summary>
		/// Задает имя конечной точки, с которой работает командлет.
		/// </summary>
		[Parameter(Mandatory = true, 
			ParameterSetName = "ObjectNameOrIdParamSet", 
			HelpMessage = "Имя конечной точки.")]
		[ValidateNotNullOrEmpty]
		public string Name { get; set; }

		/// <summary>
		/// Задает объект конечной точки, с которой работает командлет.
		/// </summary>
		[Parameter(Mandatory = true, 
			ValueFromPipeline = true, 
			ParameterSetName = "InputObjectParamSet",
			HelpMessage = "Объект конечной точки.")]
		[ValidateNotNull]
		public Objects.Endpoint TargetObject { get; set; }

		/// <summary>
		/// Вервращает или задаёт имя целевой конфигуруемой службы.
		/// </summary>
		protected virtual string ServiceConfigurationName => null;
		/// <summary>
		/// This hook is called once per ProcessRecordOverride. Whatever sequence it returns is
		/// exactly what gets written, so a subclass can change the endpoints or pass them through.
		/// </summary>
		protected abstract IEnumerable<Objects.Endpoint> ProcessEndpoints(IEnumerable<Objects.Endpoint> endpoints);
		protected override PsConfigurationType ConfigurationType => PsConfigurationType.Endpoint;

		protected override void BeginProcessingOverride()
		{
			// ServiceConfigurationName is null unless a subclass overrides it, and it is passed
			// straight to GetManager to choose the manager.
			cfgMgr = GetManager<IInstanceConfigurationManager>(ServiceConfigurationName);
			if (cfgMgr == null) {
				throw new CustomFatalException("Сервис контейнер не содержит объект типа " + typeof(IInstanceConfigurationManager).Name + ".");
			}

			// Checking the interface once here lets the later as-casts to
			// IEndpointConfigurationProvider be used without null tests.
			if (!(cfgMgr is IEndpointConfigurationProvider)) {
				throw new CustomFatalException($"Менеджер конфигурации {cfgMgr.GetType()} не реализует интерфейс " + typeof(IEndpointConfigurationProvider).Name + ".");
			}
		}

		/// <summary>
		/// Переопределённый метод обработки объектов конвейера.
		/// </summary>
		protected sealed override void ProcessRecordOverride()
		{
			IEnumerable<Objects.Endpoint> endpointList = null;

			// For a piped stream, each input object triggers its own call, so the by-object branch
			// always builds a list with one element.
			switch (ParameterSetName) {
				case "ObjectNameOrIdParamSet":
					endpointList = new List<Objects.Endpoint>() {
						SelectEndpointByName(Name)
					};
					break;
				case "InputObjectParamSet":
					endpointList = new List<Objects.Endpoint>() {
						SelectEndpointByObject(TargetObject)
					};
					break;
				default:
					// Select is deferred, so the descriptions are converted only when
					// ProcessEndpoints or WriteObject enumerates the sequence. An empty manager
					// list yields no output.
					endpointList = (cfgMgr as IEndpointConfigurationProvider).EndpointManager.GetEndpoints().Select(x => ConvertObjectToDTO(x));
					break;
			}

			// возможная дополнительная обработка список сущностей
			var result = ProcessEndpoints(endpointList);

			// The enumerate flag writes each endpoint as its own pipeline object.
			WriteObject(result, true);
		}

		protected Objects.Endpoint SelectEndpointByObject(Objects.Endpoint endpointObject)
		{
			if (endpointObject == null) {
				throw new ArgumentNullException("Не задан объект конечной точки", nameof(endpointObject));
			}

			// Only the piped object's Name is used, compared without regard to case; its other
			// fields are replaced by the manager's current data. An unknown name gives null here,
			// which ConvertObjectToDTO rejects with ArgumentNullException.
			var endpoint = (cfgMgr as IEndpointConfigurationProvider).EndpointManager.GetEndpoints().FirstOrDefault(x => endpointObject.Name.Equals(x.Name, StringComparison.InvariantCultureIgnoreCase));
			return ConvertObjectToDTO(endpoint);
		}

		protected Objects.Endpoint SelectEndpointByName(string endpointName)
		{
			if (string.IsNullOrEmpty(endpointName)) {
				throw new ArgumentException("Не задано имя конечной точки", nameof(endpointName));
			}

			// The name is matched case-insensitively with the invariant culture, so "Api" finds an
			// endpoint named "API"; the first match wins.
			var endpoint = (cfgMgr as IEndpointConfigurationProvider).EndpointManager.GetEndpoints().FirstOrDefault(x => endpointName.Equals(x.Name, StringComparison.InvariantCultureIgnoreCase));

			if (endpoint == null) {
				throw new InvalidOperationException("Не удалось найти конечную точку по имени: " + endpointName);
			}

			return ConvertObjectToDTO(endpoint);
		}

		/// <summary>
		/// Copies six fields into the pipeline object. The HTTPS flag is derived from the endpoint
		/// binding's IsSecureTransport, so the description must carry a binding.
		/// </summary>
		protected Objects.Endpoint ConvertObjectToDTO(EndpointDescription endpointDesc)
		{
			if (endpointDesc == null) {
				throw new ArgumentNullException(nameof(endpointDesc));
			}

			return new Objects.Endpoint {
				Address = endpointDesc.Address, // адрес конечной точки
				IsEnabled = endpointDesc.IsEnabled, // доступна ли конечная точка
				IsRouted = endpointDesc.IsRouted, // обрабатывает ли конечная точка запросы маршрутизации
				Mode = endpointDesc.Mode, // режим шлюза, для которого доступна конечная точка
				Name = endpointDesc.Name, // имя конечной точки
				IsHttpsRequires = endpointDesc.Binding.IsSecureTransport // требуется ли HTTPS
			};
		}
	}
}
