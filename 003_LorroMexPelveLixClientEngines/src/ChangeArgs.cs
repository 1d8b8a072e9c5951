using System;

namespace LorroMex.SpyWatcher
{
	/// <summary>
	/// Describes a change that a watcher saw.
	/// </summary>
	internal sealed class ChangeArgs : EventArgs
	{
	}
}

// The other namespaces that ChangeTracking.cs imports; nothing in them is used yet.
namespace LorroMex.Data
{
}

namespace LorroMex.Logger
{
}

namespace LorroMex.PelveLix.Executables
{
}
