using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>Handles the progress of a scan, clean or restore.</summary>
	public delegate void RunningEventHandler(object sender, RunningEventArgs e);

	/// <summary>Handles a found item of a scan.</summary>
	public delegate void ScanObjectIdentifiedEventHandler(object sender, ScanObjectIdentifiedEventArgs e);

	/// <summary>Handles the end of a scan or clean.</summary>
	public delegate void CompleteEventHandler(object sender, CompleteEventArgs e);

	/// <summary>Handles a cleaned definition.</summary>
	public delegate void ActionCompleteEventHandler(object sender, ActionCompleteEventArgs e);

	/// <summary>Handles the end of a restore.</summary>
	public delegate void RestoreCompleteEventHandler(object sender, RestoreCompleteEventArgs e);

	/// <summary>
	/// What an engine does and where.
	/// </summary>
	public sealed class RunningEventArgs : EventArgs
	{
		private readonly string _activity;
		private readonly string _info;

		/// <summary>
		/// Initializes a new instance of the <see cref="RunningEventArgs"/> class.
		/// </summary>
		public RunningEventArgs(string activity, string info)
		{
			_activity = activity;
			_info = info;
		}

		/// <summary>Gets what the engine does, such as "Scanning registry".</summary>
		public string Activity
		{
			get{ return _activity;}
		}

		/// <summary>Gets the item the engine is at.</summary>
		public string Info
		{
			get{ return _info;}
		}
	}

	/// <summary>
	/// The number of items of one kind a scan has found so far.
	/// </summary>
	public sealed class ScanObjectIdentifiedEventArgs : EventArgs
	{
		private readonly int _count;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScanObjectIdentifiedEventArgs"/> class.
		/// </summary>
		public ScanObjectIdentifiedEventArgs(int count)
		{
			_count = count;
		}

		/// <summary>Gets the number found so far.</summary>
		public int Count
		{
			get{ return _count;}
		}
	}

	/// <summary>
	/// The definitions at the end of a scan (those found) or a clean (those that need a restart).
	/// </summary>
	public sealed class CompleteEventArgs : EventArgs
	{
		private readonly IDefinitionCollection _definitions;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompleteEventArgs"/> class.
		/// </summary>
		public CompleteEventArgs(IDefinitionCollection definitions)
		{
			_definitions = definitions;
		}

		/// <summary>Gets the definitions.</summary>
		public IDefinitionCollection Definitions
		{
			get{ return _definitions;}
		}
	}

	/// <summary>
	/// A definition the clean engine has worked on.
	/// </summary>
	public sealed class ActionCompleteEventArgs : EventArgs
	{
		private readonly IDefinition _definition;

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionCompleteEventArgs"/> class.
		/// </summary>
		public ActionCompleteEventArgs(IDefinition definition)
		{
			_definition = definition;
		}

		/// <summary>Gets the definition, holding only the actions that failed.</summary>
		public IDefinition Definition
		{
			get{ return _definition;}
		}
	}

	/// <summary>
	/// A restored quarantine file.
	/// </summary>
	public sealed class RestoreCompleteEventArgs : EventArgs
	{
		private readonly string _quarantineFile;

		/// <summary>
		/// Initializes a new instance of the <see cref="RestoreCompleteEventArgs"/> class.
		/// </summary>
		public RestoreCompleteEventArgs(string quarantineFile)
		{
			_quarantineFile = quarantineFile;
		}

		/// <summary>Gets the quarantine file, as it was given.</summary>
		public string QuarantineFile
		{
			get{ return _quarantineFile;}
		}
	}
}
