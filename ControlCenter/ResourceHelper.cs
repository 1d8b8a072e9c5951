using System.Resources;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// Gives the images the forms share: the logo, the banners and the status images.
	/// </summary>
	internal sealed class ResourceHelper
	{
		private static readonly ResourceManager _resources = new ResourceManager(typeof(ResourceHelper));

		private ResourceHelper()
		{
		}

		/// <summary>
		/// The shared images, by name ("Logo", "Banner...", "Green", "Red").
		/// </summary>
		public static ResourceManager Resources
		{
			get { return _resources; }
		}
	}
}
