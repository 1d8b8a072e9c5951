using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LorroMex.PelveLix.Client.Tests")]
