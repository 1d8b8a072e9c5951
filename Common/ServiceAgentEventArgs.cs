using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>Handles the end of an activation.</summary>
	public delegate void ActivationCompleteEventHandler(object sender, ActivationCompleteEventArgs e);

	/// <summary>Handles the end of an update check.</summary>
	public delegate void CheckUpdateCompleteEventHandler(object sender, CheckUpdateCompleteEventArgs e);

	/// <summary>Handles the progress of a download.</summary>
	public delegate void DownloadProgressEventHandler(object sender, DownloadProgressEventArgs e);

	/// <summary>Handles the end of a download.</summary>
	public delegate void DownloadCompleteEventHandler(object sender, DownloadCompleteEventArgs e);

	/// <summary>Handles the end of an update.</summary>
	public delegate void UpdateCompleteEventHandler(object sender, UpdateCompleteEventArgs e);

	/// <summary>
	/// The outcome of an activation.
	/// </summary>
	public sealed class ActivationCompleteEventArgs : EventArgs
	{
		private readonly string _message;
		private readonly bool _isError;
		private readonly bool _canChangeKey;

		/// <summary>
		/// Initializes a new instance of the <see cref="ActivationCompleteEventArgs"/> class.
		/// </summary>
		public ActivationCompleteEventArgs(string message, bool isError, bool canChangeKey)
		{
			_message = message;
			_isError = isError;
			_canChangeKey = canChangeKey;
		}

		/// <summary>Gets the message for the user.</summary>
		public string Message
		{
			get{ return _message;}
		}

		/// <summary>Gets whether the activation failed.</summary>
		public bool IsError
		{
			get{ return _isError;}
		}

		/// <summary>Gets whether the user may enter another key.</summary>
		public bool CanChangeKey
		{
			get{ return _canChangeKey;}
		}
	}

	/// <summary>
	/// The outcome of an update check.
	/// </summary>
	public sealed class CheckUpdateCompleteEventArgs : EventArgs
	{
		private readonly string _message;
		private readonly bool _isError;
		private readonly IUpdatableItemCollection _updatableComponents;

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckUpdateCompleteEventArgs"/> class.
		/// </summary>
		public CheckUpdateCompleteEventArgs(string message, bool isError, IUpdatableItemCollection updatableComponents)
		{
			_message = message;
			_isError = isError;
			_updatableComponents = updatableComponents;
		}

		/// <summary>Gets the message for the user.</summary>
		public string Message
		{
			get{ return _message;}
		}

		/// <summary>Gets whether the check failed.</summary>
		public bool IsError
		{
			get{ return _isError;}
		}

		/// <summary>Gets the newer components, or null.</summary>
		public IUpdatableItemCollection UpdatableComponents
		{
			get{ return _updatableComponents;}
		}
	}

	/// <summary>
	/// The progress of a download.
	/// </summary>
	public sealed class DownloadProgressEventArgs : EventArgs
	{
		private readonly string _file;
		private readonly long _bytesDownloaded;
		private readonly long _totalBytes;

		/// <summary>
		/// Initializes a new instance of the <see cref="DownloadProgressEventArgs"/> class.
		/// </summary>
		public DownloadProgressEventArgs(string file, long bytesDownloaded, long totalBytes)
		{
			_file = file;
			_bytesDownloaded = bytesDownloaded;
			_totalBytes = totalBytes;
		}

		/// <summary>Gets the file being downloaded.</summary>
		public string File
		{
			get{ return _file;}
		}

		/// <summary>Gets the bytes downloaded so far.</summary>
		public long BytesDownloaded
		{
			get{ return _bytesDownloaded;}
		}

		/// <summary>Gets the bytes expected.</summary>
		public long TotalBytes
		{
			get{ return _totalBytes;}
		}
	}

	/// <summary>
	/// A finished download.
	/// </summary>
	public sealed class DownloadCompleteEventArgs : EventArgs
	{
		private readonly string _file;
		private readonly byte[] _data;

		/// <summary>
		/// Initializes a new instance of the <see cref="DownloadCompleteEventArgs"/> class.
		/// </summary>
		public DownloadCompleteEventArgs(string file, byte[] data)
		{
			_file = file;
			_data = data;
		}

		/// <summary>Gets the downloaded file.</summary>
		public string File
		{
			get{ return _file;}
		}

		/// <summary>Gets the downloaded bytes.</summary>
		public byte[] Data
		{
			get{ return _data;}
		}
	}

	/// <summary>
	/// The outcome of an update.
	/// </summary>
	public sealed class UpdateCompleteEventArgs : EventArgs
	{
		private readonly bool _isSuccessful;

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateCompleteEventArgs"/> class.
		/// </summary>
		public UpdateCompleteEventArgs(bool isSuccessful)
		{
			_isSuccessful = isSuccessful;
		}

		/// <summary>Gets whether the update was installed.</summary>
		public bool IsSuccessful
		{
			get{ return _isSuccessful;}
		}
	}
}
