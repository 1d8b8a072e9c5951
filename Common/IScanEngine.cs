using System;
using System.IO;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// How much of the machine a scan looks at.
	/// </summary>
	public enum ScanType
	{
		/// <summary>The places spyware is known to live in.</summary>
		Smart,
		/// <summary>Every place on the machine.</summary>
		Full
	}

	/// <summary>
	/// The engine that scans the machine against the definitions.
	/// </summary>
	public interface IScanEngine : IEngine
	{
		/// <summary>Raised as the scan goes on: what it does and where.</summary>
		event RunningEventHandler Running;
		/// <summary>Raised when a running process matches a definition.</summary>
		event ScanObjectIdentifiedEventHandler ProcessIdentified;
		/// <summary>Raised when a registry key or value matches a definition.</summary>
		event ScanObjectIdentifiedEventHandler RegistryIdentified;
		/// <summary>Raised when a folder matches a definition.</summary>
		event ScanObjectIdentifiedEventHandler DirectoryIdentified;
		/// <summary>Raised when a file matches a definition.</summary>
		event ScanObjectIdentifiedEventHandler FileIdentified;
		/// <summary>Raised when the scan ends, with the definitions found.</summary>
		event CompleteEventHandler Completed;

		/// <summary>Gets the version of the definitions.</summary>
		Version DefinitionVersion { get; }

		/// <summary>Gets the release date of the definitions.</summary>
		DateTime DefinitionReleaseDate { get; }

		/// <summary>Starts a scan of the given type.</summary>
		void Start(ScanType scanType);

		/// <summary>Gets the report files of the past scans.</summary>
		FileInfo[] GetReportFiles();

		/// <summary>Deletes one report file.</summary>
		void DeleteReportFile(string file);

		/// <summary>Deletes every report file.</summary>
		void DeleteAllReportFile();
	}
}
