using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A context menu whose XpMenuItems show icons from IconImageList.
	/// </summary>
	public class XpContextMenu : ContextMenu
	{
		/// <summary>
		/// The icons the items pick by IconIndex.
		/// </summary>
		public ImageList IconImageList { get; set; }
	}

	/// <summary>
	/// A menu item drawn with an icon column; IconIndex picks the icon from the menu's
	/// IconImageList, -1 for none. The text "-" makes a separator.
	/// </summary>
	public class XpMenuItem : MenuItem
	{
		private const int IconColumn = 24;

		public XpMenuItem()
		{
			OwnerDraw = true;
			IconIndex = -1;
		}

		public int IconIndex { get; set; }

		private Font ItemFont
		{
			get { return DefaultItem ? new Font(SystemInformation.MenuFont, FontStyle.Bold) : new Font(SystemInformation.MenuFont, FontStyle.Regular); }
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			if (Text == "-")
			{
				e.ItemHeight = 8;
				e.ItemWidth = IconColumn;
			}
			else
			{
				using (Font font = ItemFont)
				{
					Size size = TextRenderer.MeasureText(e.Graphics, Text, font);
					e.ItemHeight = Math.Max(size.Height + 4, 20);
					e.ItemWidth = IconColumn + size.Width + 16;
				}
			}
			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			Rectangle bounds = e.Bounds;
			bool selected = (e.State & DrawItemState.Selected) != 0;
			e.Graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Menu, bounds);
			if (Text == "-")
			{
				int y = bounds.Top + bounds.Height / 2;
				e.Graphics.DrawLine(SystemPens.ControlDark, bounds.Left + IconColumn, y, bounds.Right - 2, y);
				return;
			}
			XpContextMenu menu = GetContextMenu() as XpContextMenu;
			if (menu != null && menu.IconImageList != null && IconIndex >= 0 && IconIndex < menu.IconImageList.Images.Count)
			{
				Image icon = menu.IconImageList.Images[IconIndex];
				e.Graphics.DrawImage(icon, bounds.Left + (IconColumn - icon.Width) / 2, bounds.Top + (bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
			}
			Color color = !Enabled ? SystemColors.GrayText : selected ? SystemColors.HighlightText : SystemColors.MenuText;
			using (Font font = ItemFont)
			{
				TextRenderer.DrawText(e.Graphics, Text, font, new Rectangle(bounds.Left + IconColumn, bounds.Top, bounds.Width - IconColumn, bounds.Height), color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			}
		}
	}
}
