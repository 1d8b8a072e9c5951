using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A panel whose background is a gradient, such as the banner above the Control Center.
	/// </summary>
	public class XpGradientPanel : Panel
	{
		internal Color StartColor = Color.White;
		internal Color EndColor = Color.FromArgb(198, 211, 247);
		internal LinearGradientMode GradientMode = LinearGradientMode.Horizontal;

		public XpGradientPanel()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			FillGradient(e.Graphics, ClientRectangle, StartColor, EndColor, GradientMode);
		}

		/// <summary>
		/// Fills the rectangle with a two-colour gradient; an empty rectangle draws nothing.
		/// </summary>
		internal static void FillGradient(Graphics graphics, Rectangle bounds, Color start, Color end, LinearGradientMode mode)
		{
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				return;
			}
			using (LinearGradientBrush brush = new LinearGradientBrush(bounds, start, end, mode))
			{
				graphics.FillRectangle(brush, bounds);
			}
		}
	}
}
