using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A panel with a header band (its icon and header text) and a footer band, like the XP
	/// log-on screen. The header is as tall as DockPadding.Top, so docked children stay below it.
	/// </summary>
	public class XpLoginPanel : Panel
	{
		private static readonly Color BandStart = Color.FromArgb(0, 48, 156);
		private static readonly Color BandEnd = Color.FromArgb(90, 126, 220);
		private string _headerText = string.Empty;
		private Image _icon;
		private int _footerHeight = 24;

		public XpLoginPanel()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		/// <summary>
		/// The text drawn in the header band.
		/// </summary>
		public string HeaderText
		{
			get { return _headerText; }
			set { _headerText = value; Invalidate(); }
		}

		/// <summary>
		/// The image drawn at the left of the header band.
		/// </summary>
		public Image Icon
		{
			get { return _icon; }
			set { _icon = value; Invalidate(); }
		}

		/// <summary>
		/// The height of the footer band at the bottom.
		/// </summary>
		public int FooterHeight
		{
			get { return _footerHeight; }
			set { _footerHeight = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle header = new Rectangle(0, 0, Width, DockPadding.Top);
			XpGradientPanel.FillGradient(e.Graphics, header, BandStart, BandEnd, LinearGradientMode.Horizontal);
			XpGradientPanel.FillGradient(e.Graphics, new Rectangle(0, Height - _footerHeight, Width, _footerHeight), BandEnd, BandStart, LinearGradientMode.Horizontal);
			int x = 8;
			if (_icon != null)
			{
				e.Graphics.DrawImage(_icon, x, (header.Height - _icon.Height) / 2, _icon.Width, _icon.Height);
				x += _icon.Width + 8;
			}
			using (Font font = new Font(Font.FontFamily, 12F, FontStyle.Bold))
			{
				TextRenderer.DrawText(e.Graphics, _headerText, font, new Rectangle(x, 0, Width - x, header.Height), Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			base.OnPaint(e);
		}
	}
}
