namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// Creates the objects behind the Common interfaces.
	/// </summary>
	public sealed class ObjectFactory
	{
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
	}
}
