using Microsoft.Win32;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// One step of a definition's remediation, run in the order of its execution sequence.
	/// </summary>
	public interface IAction
	{
		/// <summary>Gets or sets the place of the action in its definition.</summary>
		int ExecutionSequence { get; set; }
	}

	/// <summary>
	/// Ends a process started from a file.
	/// </summary>
	public interface IProcessAction : IAction
	{
		/// <summary>Gets or sets the full path of the process's file.</summary>
		string FileLocation { get; set; }

		/// <summary>Gets or sets the process name.</summary>
		string Name { get; set; }

		/// <summary>Gets or sets whether the process is a known (harmless) one that is left alone.</summary>
		bool IsKnown { get; set; }

		/// <summary>Gets or sets whether the process runs as a service.</summary>
		bool IsService { get; set; }
	}

	/// <summary>
	/// Removes files from a folder; without file entries it means the whole folder.
	/// </summary>
	public interface IFileSystemAction : IAction
	{
		/// <summary>Gets or sets the folder.</summary>
		string Path { get; set; }

		/// <summary>Gets or sets whether the whole folder is deleted.</summary>
		bool DeleteAll { get; set; }

		/// <summary>Gets the files in the folder.</summary>
		IFileEntryCollection FileEntries { get; }
	}

	/// <summary>
	/// Removes values from a registry key; without keys it means the whole key.
	/// </summary>
	public interface IRegistryAction : IAction
	{
		/// <summary>Gets or sets the hive.</summary>
		RegistryHive Hive { get; set; }

		/// <summary>Gets or sets the key path under the hive.</summary>
		string Path { get; set; }

		/// <summary>Gets or sets whether the whole key is deleted.</summary>
		bool DeleteAll { get; set; }

		/// <summary>Gets the values of the key.</summary>
		IRegistryKeyCollection Keys { get; }
	}

	/// <summary>
	/// A definition's action that runs a custom action class.
	/// </summary>
	public interface ICustomActionInfo : IAction
	{
		/// <summary>Gets or sets the full name of the class implementing <see cref="ICustomAction"/>.</summary>
		string TypeName { get; set; }

		/// <summary>Gets or sets the assembly holding the class.</summary>
		IAssemblyInfo Assembly { get; set; }
	}

	/// <summary>
	/// The assembly file a custom action comes from.
	/// </summary>
	public interface IAssemblyInfo
	{
		/// <summary>Gets or sets the file name of the assembly.</summary>
		string File { get; set; }
	}

	/// <summary>
	/// A file of a file system action.
	/// </summary>
	public interface IFileEntry
	{
		/// <summary>Gets or sets the file name.</summary>
		string Name { get; set; }

		/// <summary>Gets or sets whether the file is COM-unregistered before it is deleted.</summary>
		bool ComUnregister { get; set; }
	}

	/// <summary>
	/// A value of a registry action.
	/// </summary>
	public interface IRegistryKey
	{
		/// <summary>Gets or sets the value name.</summary>
		string Key { get; set; }

		/// <summary>Gets or sets the value data.</summary>
		string Value { get; set; }
	}
}
