namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// How the user wants online updates to be taken.
	/// </summary>
	public enum UpdateType
	{
		/// <summary>No update setting; the unlicensed state.</summary>
		None,
		/// <summary>Updates are checked for and installed without asking.</summary>
		Automatic,
		/// <summary>The user is asked when an update is available.</summary>
		OnInquiry,
		/// <summary>The user checks for updates himself.</summary>
		Manual
	}
}
