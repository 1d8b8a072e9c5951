using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// Plays a silent AVI clip of uncompressed or RLE8 frames in a loop, centred in the control, as
	/// the Windows animation control does.
	/// </summary>
	internal sealed class AviPlayer : Control
	{
		private readonly Timer _timer = new Timer();
		private string _file;
		private Image[] _frames = new Image[0];
		private int _frame;
		private bool _isPaused;

		public AviPlayer()
		{
			this.SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			_timer.Tick += new EventHandler(this.NextFrame);
		}

		/// <summary>
		/// The clip. Setting it stops playing and shows the clip's first frame; a missing or
		/// unreadable file shows nothing.
		/// </summary>
		public string File
		{
			get { return _file; }
			set
			{
				this.Stop();
				_file = value;
				this.LoadFrames();
			}
		}

		/// <summary>
		/// Plays the clip from its first frame.
		/// </summary>
		public void Play()
		{
			this.Stop();
			_timer.Enabled = _frames.Length > 1;
		}

		/// <summary>
		/// Stops playing and goes back to the first frame.
		/// </summary>
		public void Stop()
		{
			_timer.Enabled = _isPaused = false;
			_frame = 0;
			this.Invalidate();
		}

		/// <summary>
		/// Holds the current frame while the clip plays.
		/// </summary>
		public void Pause()
		{
			if (_timer.Enabled)
			{
				_timer.Enabled = false;
				_isPaused = true;
			}
		}

		/// <summary>
		/// Goes on playing after Pause; does nothing when the clip was not paused.
		/// </summary>
		public void Resume()
		{
			if (_isPaused)
			{
				_isPaused = false;
				_timer.Enabled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_timer.Dispose();
				this.DisposeFrames();
			}

			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (_frame < _frames.Length)
			{
				Image image = _frames[_frame];
				e.Graphics.DrawImage(image, (this.Width - image.Width) / 2, (this.Height - image.Height) / 2, image.Width, image.Height);
			}
		}

		private void NextFrame(object sender, EventArgs e)
		{
			_frame = (_frame + 1) % _frames.Length;
			this.Invalidate();
		}

		private void DisposeFrames()
		{
			foreach (Image image in _frames)
			{
				image.Dispose();
			}

			_frames = new Image[0];
		}

		/// <summary>
		/// Reads the frame rate (avih), the frame format (strf) and the frames (00db, 00dc) of the
		/// clip's RIFF chunks; the chunks of a LIST are read in turn.
		/// </summary>
		private void LoadFrames()
		{
			this.DisposeFrames();
			if (!FSHelper.FileExists(_file))
			{
				return;
			}

			try
			{
				byte[] data = System.IO.File.ReadAllBytes(_file);
				byte[] format = null;
				ArrayList frames = new ArrayList();
				for (int offset = 12; offset + 8 <= data.Length; )
				{
					string id = Encoding.ASCII.GetString(data, offset, 4);
					int size = BitConverter.ToInt32(data, offset + 4);
					if (id == "LIST")
					{
						offset += 12;
						continue;
					}

					if (id == "avih")
					{
						_timer.Interval = Math.Max(BitConverter.ToInt32(data, offset + 8) / 1000, 10);
					}
					else if (id == "strf")
					{
						format = new byte[size];
						Array.Copy(data, offset + 8, format, 0, size);
					}
					else if (format != null && (id.EndsWith("db") || id.EndsWith("dc")))
					{
						frames.Add(ToBitmap(format, data, offset + 8, size));
					}

					offset += 8 + size + (size & 1);
				}

				_frames = (Image[])frames.ToArray(typeof(Image));
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
		}

		/// <summary>
		/// Makes a bitmap of one frame: a bitmap file header, the stream's format (with the
		/// frame's size) and the frame's bits.
		/// </summary>
		private static Image ToBitmap(byte[] format, byte[] data, int offset, int size)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((ushort)0x4D42);
			writer.Write(14 + format.Length + size);
			writer.Write(0);
			writer.Write(14 + format.Length);
			writer.Write(format, 0, 20);
			writer.Write(size);
			writer.Write(format, 24, format.Length - 24);
			writer.Write(data, offset, size);
			stream.Position = 0;
			return new Bitmap(stream);
		}
	}
}
