using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// Where the mouse is with respect to a link.
	/// </summary>
	public enum FocusStateType
	{
		/// <summary>The mouse is elsewhere.</summary>
		None,
		/// <summary>The mouse is over the link.</summary>
		Hover
	}

	/// <summary>
	/// A link made of an icon (Image, or ImageList and ImageIndex) and its text; clicking it
	/// raises Click. While the mouse is over it, the text takes FontDecoration.
	/// </summary>
	public class XpIconLink : Label
	{
		private FocusStateType _focusState = FocusStateType.None;
		private FontStyle _fontDecoration = FontStyle.Underline;

		public XpIconLink()
		{
			ForeColor = SystemColors.HotTrack;
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// Whether the mouse is over the link; the mouse sets it.
		/// </summary>
		public FocusStateType FocusState
		{
			get { return _focusState; }
			set { _focusState = value; Invalidate(); }
		}

		/// <summary>
		/// The style added to the font while the mouse is over the link.
		/// </summary>
		public FontStyle FontDecoration
		{
			get { return _fontDecoration; }
			set { _fontDecoration = value; Invalidate(); }
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			FocusState = FocusStateType.Hover;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			FocusState = FocusStateType.None;
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Image image = ImageList == null ? Image : ImageIndex >= 0 && ImageIndex < ImageList.Images.Count ? ImageList.Images[ImageIndex] : null;
			int x = 0;
			if (image != null)
			{
				e.Graphics.DrawImage(image, 0, (Height - image.Height) / 2, image.Width, image.Height);
				x = image.Width + 2;
			}
			FontStyle decoration = _focusState == FocusStateType.None ? FontStyle.Regular : _fontDecoration;
			using (Font font = new Font(Font, Font.Style | decoration))
			using (SolidBrush brush = new SolidBrush(ForeColor))
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				e.Graphics.DrawString(Text, font, brush, new RectangleF(x, 0, Width - x, Height), format);
				if ((decoration & FontStyle.Underline) != 0)
				{
					// Mono's libgdiplus leaves the underline out, so it is drawn here.
					SizeF size = e.Graphics.MeasureString(Text, font);
					float y = (Height + size.Height) / 2 - 2;
					using (Pen pen = new Pen(ForeColor))
					{
						e.Graphics.DrawLine(pen, x + 2, y, x + Math.Min(size.Width, Width - x) - 2, y);
					}
				}
			}
		}
	}
}
