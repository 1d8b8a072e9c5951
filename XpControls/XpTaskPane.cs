using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// The blue pane at the side of a window that holds XpExpandos.
	/// </summary>
	public class XpTaskPane : XpGradientPanel, ISupportInitialize
	{
		public XpTaskPane()
		{
			StartColor = Color.FromArgb(123, 162, 231);
			EndColor = Color.FromArgb(99, 117, 214);
			GradientMode = LinearGradientMode.Vertical;
		}

		/// <summary>
		/// Whether expandos should slide open and shut; kept for the designer, as the expandos here
		/// open and shut at once.
		/// </summary>
		public bool Animate { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// A titled group of XpTaskItems in an XpTaskPane. Clicking the title shuts the group to its
	/// title or opens it to ExpandedHeight, unless CanCollapse is false.
	/// </summary>
	public class XpExpando : Panel, ISupportInitialize
	{
		private const int TitleHeight = 25;
		private Image _titleImage;
		private bool _specialGroup;

		public XpExpando()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			BackColor = Color.FromArgb(214, 223, 247);
		}

		/// <summary>
		/// Whether the title click may shut the group; null leaves it to the default, which is yes.
		/// </summary>
		public bool? CanCollapse { get; set; }

		/// <summary>
		/// The height of the open group.
		/// </summary>
		public int ExpandedHeight { get; set; }

		/// <summary>
		/// A special group has a dark title with white text.
		/// </summary>
		public bool SpecialGroup
		{
			get { return _specialGroup; }
			set { _specialGroup = value; Invalidate(); }
		}

		/// <summary>
		/// The pane that holds the group.
		/// </summary>
		public XpTaskPane TaskPane { get; set; }

		/// <summary>
		/// The image at the left of the title.
		/// </summary>
		public Image TitleImage
		{
			get { return _titleImage; }
			set { _titleImage = value; Invalidate(); }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && e.Y < TitleHeight && CanCollapse != false && ExpandedHeight > TitleHeight)
			{
				Height = Height > TitleHeight ? TitleHeight : ExpandedHeight;
			}
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle title = new Rectangle(0, 0, Width, TitleHeight);
			XpGradientPanel.FillGradient(e.Graphics, title, _specialGroup ? Color.FromArgb(0, 73, 181) : Color.White, _specialGroup ? Color.FromArgb(40, 91, 197) : Color.FromArgb(199, 211, 247), LinearGradientMode.Horizontal);
			e.Graphics.DrawRectangle(SystemPens.Window, 0, TitleHeight, Width - 1, Height - TitleHeight - 1);
			int x = 8;
			if (_titleImage != null)
			{
				e.Graphics.DrawImage(_titleImage, 2, Math.Min(0, TitleHeight - _titleImage.Height), _titleImage.Width, _titleImage.Height);
				x = _titleImage.Width + 6;
			}
			using (Font font = new Font(Font, FontStyle.Bold))
			{
				TextRenderer.DrawText(e.Graphics, Text, font, new Rectangle(x, 0, Width - x, TitleHeight), _specialGroup ? Color.White : Color.FromArgb(33, 93, 198), TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			base.OnPaint(e);
		}
	}

	/// <summary>
	/// A clickable item of an XpExpando: its Image and text.
	/// </summary>
	public class XpTaskItem : XpIconLink
	{
		/// <summary>
		/// The group that holds the item.
		/// </summary>
		public XpExpando Expando { get; set; }
	}
}
