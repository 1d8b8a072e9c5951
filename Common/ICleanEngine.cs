using System.IO;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// The engine that removes what a scan found, keeping it in quarantine, and restores it again.
	/// </summary>
	public interface ICleanEngine : IEngine
	{
		/// <summary>Raised as the clean or restore goes on: what it does and where.</summary>
		event RunningEventHandler Running;
		/// <summary>Raised when a definition has been cleaned, with its carried-out actions removed.</summary>
		event ActionCompleteEventHandler ActionCompleted;
		/// <summary>Raised when the clean ends.</summary>
		event CompleteEventHandler CleanCompleted;
		/// <summary>Raised when a quarantine file has been restored.</summary>
		event RestoreCompleteEventHandler RestoreCompleted;

		/// <summary>Sets the definitions the next clean removes.</summary>
		void Init(IDefinitionCollection definitions);

		/// <summary>Gets the quarantine files.</summary>
		FileInfo[] GetQuarantineFiles();

		/// <summary>Puts back what a quarantine file holds.</summary>
		void RestoreQuarantineFile(string file);

		/// <summary>Deletes one quarantine file.</summary>
		void DeleteQuarantineFile(string file);

		/// <summary>Deletes every quarantine file.</summary>
		void DeleteAllQuarantineFile();

		/// <summary>Restarts the machine, to finish a clean that needs it.</summary>
		void RestartMachine();
	}
}
