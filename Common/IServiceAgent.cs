using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// The agent of the product service: licence activation, trial and online update.
	/// </summary>
	public interface IServiceAgent : IEngine
	{
		/// <summary>Raised when an activation ends.</summary>
		event ActivationCompleteEventHandler ActivationComplete;
		/// <summary>Raised when an update check ends.</summary>
		event CheckUpdateCompleteEventHandler CheckUpdateComplete;
		/// <summary>Raised as an update package downloads.</summary>
		event DownloadProgressEventHandler DownloadProgress;
		/// <summary>Raised when an update package has downloaded.</summary>
		event DownloadCompleteEventHandler DownloadComplete;
		/// <summary>Raised when the downloaded packages are being installed.</summary>
		event EventHandler Updating;
		/// <summary>Raised when the update ends.</summary>
		event UpdateCompleteEventHandler UpdateComplete;

		/// <summary>Gets whether the trial period is over.</summary>
		bool IsTrialPeriodExpired { get; }

		/// <summary>Gets the days left in the trial period.</summary>
		int RemainingTrialPeriod { get; }

		/// <summary>Gets the licence, or null when there is none.</summary>
		ILicenseInfo License { get; }

		/// <summary>Gets whether the licence is valid on this machine.</summary>
		bool HasValidLicense { get; }

		/// <summary>Gets the installed components that can be updated.</summary>
		IUpdatableItemCollection UpdatableComponents { get; }

		/// <summary>Activates the unlock key of the user's settings.</summary>
		void Activate();

		/// <summary>Checks the licence with the service when it is due.</summary>
		void ReconcileLicense();

		/// <summary>Asks the service for newer components.</summary>
		void CheckUpdates();

		/// <summary>Downloads and installs the given components.</summary>
		void Download(IUpdatableItemCollection components);

		/// <summary>Aborts the running job.</summary>
		void Abort();
	}
}
