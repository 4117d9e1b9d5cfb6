namespace NortaVio.DSS.PowerShell.Common
{
	using System;
	using System.Collections.Generic;
	using LightInject;
	using NortaVio.DSS.Common.Utils.RegistryManagers;

	/// <summary>
	/// Базовая фабрика менеджеров для командлетов модуля (указывается атрибутом <see cref="ManagerFactoryAttribute"/>).
	/// </summary>
	public abstract class PSManagerFactoryBase
	{
		/// <summary>
		/// Ошибки, возникшие при создании менеджеров.
		/// </summary>
		public List<Exception> Errors { get; } = new List<Exception>();

		/// <summary>
		/// Признак наличия ошибок.
		/// </summary>
		public bool HasErrors => Errors.Count > 0;

		/// <summary>
		/// Контейнер менеджеров, не привязанных к экземпляру службы (в нём есть <see cref="DssRegistryManager"/> типа службы).
		/// </summary>
		public IServiceContainer GetAnonymusServiceContainer()
		{
			var container = new ServiceContainer();
			RegisterServices(container);
			return container;
		}

		/// <summary>
		/// Контейнер менеджеров экземпляра службы с отображаемым именем <paramref name="displayName"/>
		/// (null - экземпляр по умолчанию): <see cref="DssRegistryManager"/> в нём уже прочитан из реестра.
		/// </summary>
		public IServiceContainer GetServiceContainerForInstance(string displayName)
		{
			DssRegistryManager registryManager;
			using (IServiceContainer anonymus = GetAnonymusServiceContainer())
			{
				registryManager = anonymus.GetInstance<DssRegistryManager>();
			}

			registryManager.Init(displayName);

			var container = new ServiceContainer();
			RegisterServices(container);
			container.RegisterInstance(registryManager.GetType(), registryManager);
			container.RegisterInstance(registryManager);
			RegisterInstanceServices(container, registryManager);
			return container;
		}

		/// <summary>
		/// Регистрирует менеджеры, не привязанные к экземпляру.
		/// </summary>
		protected abstract void RegisterServices(IServiceContainer container);

		/// <summary>
		/// Регистрирует менеджеры экземпляра, прочитанного из реестра.
		/// </summary>
		protected abstract void RegisterInstanceServices(IServiceContainer container, DssRegistryManager registryManager);
	}

	/// <summary>
	/// Завершение области видимости контейнера.
	/// </summary>
	public static class ServiceContainerExtensions
	{
		/// <summary>
		/// Завершает текущую область видимости контейнера, если она есть.
		/// </summary>
		public static void EndCurrentScope(this IServiceContainer container)
		{
			container.ScopeManagerProvider.GetScopeManager(container).CurrentScope?.Dispose();
		}
	}
}
