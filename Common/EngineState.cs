namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// The states an engine passes through.
	/// </summary>
	public enum EngineState
	{
		/// <summary>Created, nothing started yet.</summary>
		Ready,
		/// <summary>A job is running.</summary>
		Running,
		/// <summary>The running job is suspended.</summary>
		Paused,
		/// <summary>The last job has ended.</summary>
		Completed,
		/// <summary>The last job was aborted.</summary>
		Aborted,
		/// <summary>A licence activation is under way.</summary>
		BeingActivated
	}
}
