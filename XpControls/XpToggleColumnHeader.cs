using System.Drawing;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// How a column's width follows the control.
	/// </summary>
	public enum ColumnScaleStyle
	{
		/// <summary>The column keeps the width it is given.</summary>
		Float
	}

	/// <summary>
	/// A column of an XpTreeListView. Clicking it sorts the tree by the column, and clicking it
	/// again turns the order round; Selected marks the column the tree is sorted by. Hovered,
	/// Pressed, Image, ScaleStyle and Visible are kept as the designer sets them.
	/// </summary>
	public class XpToggleColumnHeader : ColumnHeader
	{
		/// <summary>
		/// The column's place in the list; the list sets it, so the designer's value is ignored.
		/// </summary>
		public new int Index
		{
			get { return base.Index; }
			set { }
		}

		public bool Hovered { get; set; }

		public Image Image { get; set; }

		public bool Pressed { get; set; }

		public ColumnScaleStyle ScaleStyle { get; set; }

		/// <summary>
		/// Whether the tree is sorted by this column.
		/// </summary>
		public bool Selected { get; set; }

		public bool Visible { get; set; }
	}
}
