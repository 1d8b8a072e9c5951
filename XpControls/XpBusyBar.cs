using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A bar with a block that keeps sliding across while work of unknown length runs. Start sets
	/// it going; hiding the bar stops it.
	/// </summary>
	public class XpBusyBar : Control
	{
		private readonly Timer _timer = new Timer();
		private int _position;
		private Color _textColor = SystemColors.ControlText;

		public XpBusyBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			_timer.Interval = 100;
			_timer.Tick += new EventHandler(Step);
		}

		/// <summary>
		/// Milliseconds between two moves of the block.
		/// </summary>
		public int StepTimeout
		{
			get { return _timer.Interval; }
			set { _timer.Interval = value; }
		}

		/// <summary>
		/// The colour of the Text drawn over the bar.
		/// </summary>
		public Color TextColor
		{
			get { return _textColor; }
			set { _textColor = value; Invalidate(); }
		}

		/// <summary>
		/// The left edge of the block, which the timer moves.
		/// </summary>
		internal int Position
		{
			get { return _position; }
		}

		/// <summary>
		/// Sets the block going from the left edge.
		/// </summary>
		public void Start()
		{
			_position = 0;
			_timer.Start();
			Invalidate();
		}

		protected override void SetVisibleCore(bool value)
		{
			if (!value)
			{
				_timer.Stop();
			}
			base.SetVisibleCore(value);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_timer.Dispose();
			}
			base.Dispose(disposing);
		}

		private int BlockWidth
		{
			get { return Math.Max(Width / 5, 1); }
		}

		private void Step(object sender, EventArgs e)
		{
			_position = (_position + Math.Max(Width / 50, 2)) % (Width + BlockWidth);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			Rectangle block = new Rectangle(_position - BlockWidth, 0, BlockWidth, Height);
			XpGradientPanel.FillGradient(e.Graphics, block, SystemColors.Control, SystemColors.Highlight, LinearGradientMode.Horizontal);
			ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, _textColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
