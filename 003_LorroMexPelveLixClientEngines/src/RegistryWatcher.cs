using System;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Watches a registry key for changes.
	/// </summary>
	internal sealed class RegistryWatcher
	{
		/// <summary>
		/// The kinds of change to report, as Windows' REG_NOTIFY_CHANGE_* flags.
		/// </summary>
		[Flags]
		public enum NotifyFilter
		{
			/// <summary>No change.</summary>
			None = 0,
			/// <summary>A subkey is added or deleted.</summary>
			Key = 1,
			/// <summary>The key's attributes change.</summary>
			Attribute = 2,
			/// <summary>A value is added, deleted or changed.</summary>
			Value = 4,
			/// <summary>The key's security descriptor changes.</summary>
			Security = 8
		}
	}
}
