using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// Creates the objects behind the Common interfaces.
	/// </summary>
	public sealed class ObjectFactory
	{
		private const string ENGINES_ASSEMBLY = "LorroMex.PelveLix.Client.Engines";
		private const string ENGINES_NAMESPACE = "LorroMex.PelveLix.Client.Engines.";

		private ObjectFactory()
		{
		}

		/// <summary>Creates an empty action collection.</summary>
		public static IActionCollection CreateActionCollection()
		{
			return new ActionCollection();
		}

		/// <summary>Creates a process action.</summary>
		public static IProcessAction CreateProcessAction()
		{
			return new ProcessAction();
		}

		/// <summary>Creates a file system action without file entries.</summary>
		public static IFileSystemAction CreateFileSystemAction()
		{
			return new FileSystemAction();
		}

		/// <summary>Creates a file entry.</summary>
		public static IFileEntry CreateFileEntry()
		{
			return new FileEntry();
		}

		/// <summary>Creates a registry action without keys.</summary>
		public static IRegistryAction CreateRegistryAction()
		{
			return new RegistryAction();
		}

		/// <summary>Creates a registry key (value) entry.</summary>
		public static IRegistryKey CreateRegistryKey()
		{
			return new RegistryKeyEntry();
		}

		/// <summary>Creates a custom action's info.</summary>
		public static ICustomActionInfo CreateCustomActionInfo()
		{
			return new CustomActionInfo();
		}

		/// <summary>Creates an assembly info.</summary>
		public static IAssemblyInfo CreateAssemblyInfo()
		{
			return new AssemblyInfo();
		}

		/// <summary>
		/// Creates the service agent of the Engines assembly.
		/// </summary>
		public static IServiceAgent CreateServiceAgent()
		{
			return (IServiceAgent) CreateEngine("ServiceAgent");
		}

		/// <summary>
		/// Creates the scan engine of the Engines assembly.
		/// </summary>
		public static IScanEngine CreateScanEngine()
		{
			return (IScanEngine) CreateEngine("ScanEngine");
		}

		/// <summary>
		/// Creates the clean engine of the Engines assembly.
		/// </summary>
		public static ICleanEngine CreateCleanEngine()
		{
			return (ICleanEngine) CreateEngine("CleanEngine");
		}

		public static IDefinitionCollection CreateDefinitionCollection()
		{
			return new DefinitionCollection();
		}

		/// <summary>Creates a definition without actions.</summary>
		public static IDefinition CreateDefinition()
		{
			return new Definition();
		}

		/// <summary>Creates a category.</summary>
		public static ICategory CreateCategory()
		{
			return new Category();
		}

		public static IUpdatableItem CreateUpdatableItem()
		{
			return new UpdatableItem();
		}

		public static IUpdatableItemCollection CreateUpdatableItemCollection()
		{
			return new UpdatableItemCollection();
		}

		public static ILicenseInfo CreateLicenseInfo()
		{
			return new LicenseInfo();
		}

		public static ISystemInfo CreateSystemInfo()
		{
			return new SystemInfo();
		}

		public static ITimeStamp CreateTimeStamp()
		{
			return new TimeStamp();
		}

		/// <summary>
		/// Creates a public class of the Engines assembly, which references this one, by its name.
		/// </summary>
		private static object CreateEngine(string className)
		{
			return Activator.CreateInstance(Type.GetType(ENGINES_NAMESPACE + className + ", " + ENGINES_ASSEMBLY, true));
		}
	}
}
