using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// An engine that runs its job on a worker thread and can be paused, resumed and stopped.
	/// </summary>
	public interface IEngine : IDisposable
	{
		/// <summary>Gets the engine's state.</summary>
		EngineState State { get; }

		/// <summary>Starts the engine's job.</summary>
		void Start();

		/// <summary>Suspends the running job.</summary>
		void Pause();

		/// <summary>Resumes the paused job.</summary>
		void Resume();

		/// <summary>Stops the running or paused job.</summary>
		void Stop();
	}
}
