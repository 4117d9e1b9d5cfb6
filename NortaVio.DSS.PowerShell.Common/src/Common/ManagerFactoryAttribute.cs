namespace NortaVio.DSS.PowerShell.Common
{
	using System;

	/// <summary>
	/// Аттрибут, указывающий тип фабрики менеджеров
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	public class ManagerFactoryAttribute : Attribute
	{
		/// <summary>
		/// Set only in the constructor and never null.
		/// </summary>
		private Type managerFactoryType;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ManagerFactoryAttribute"/>.
		/// </summary>
		/// <param name="managerFactoryType">Тип фабрики менеджеров</param>
		public ManagerFactoryAttribute(Type managerFactoryType)
		{
			// A null factory type is rejected at construction; only one such attribute is allowed
			// per assembly.
			if (managerFactoryType == null)
			{
				throw new ArgumentNullException(nameof(managerFactoryType));
			}

			this.managerFactoryType = managerFactoryType;
		}

		/// <summary>
		/// Тип фабрики менеджеров
		/// </summary>
		public Type ManagerFactoryType
		{
			get { return this.managerFactoryType; }
		}
	}
}
