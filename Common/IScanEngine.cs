using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// The engine that scans the machine against the definitions.
	/// </summary>
	public interface IScanEngine : IEngine
	{
		/// <summary>Gets the version of the definitions.</summary>
		Version DefinitionVersion { get; }

		/// <summary>Gets the release date of the definitions.</summary>
		DateTime DefinitionReleaseDate { get; }
	}
}
