using System.Xml;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// A detection rule written in code, loaded by the scan engine from the custom actions assembly.
	/// </summary>
	public interface ICustomAction
	{
		/// <summary>
		/// Scans the computer; null or an empty collection means nothing was found.
		/// </summary>
		IActionCollection Scan();

		/// <summary>
		/// Cleans what the latest scan found beyond the returned actions.
		/// </summary>
		bool Clean(XmlTextWriter media);
	}
}
