using System;
using System.Collections.Specialized;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// A licence as the product service issues it.
	/// </summary>
	public interface ILicenseInfo
	{
		/// <summary>Gets or sets the activation key.</summary>
		Guid ActivationKey { get; set; }
		/// <summary>Gets or sets whether the licence is for a beta.</summary>
		bool IsBeta { get; set; }
		/// <summary>Gets or sets the machine the licence is bound to.</summary>
		ISystemInfo SystemInfo { get; set; }
		/// <summary>Gets or sets the licence period by the server's clock.</summary>
		ITimeStamp ServerTimeStamp { get; set; }
		/// <summary>Gets or sets the licence period by the client's clock.</summary>
		ITimeStamp ClientTimeStamp { get; set; }
	}

	/// <summary>
	/// The identity of a machine.
	/// </summary>
	public interface ISystemInfo
	{
		/// <summary>Gets or sets the operating system.</summary>
		OperatingSystem OS { get; set; }
		/// <summary>Gets the processor serials.</summary>
		StringCollection CpuSerials { get; }
		/// <summary>Gets the disk serials.</summary>
		StringCollection DiskSerials { get; }
		/// <summary>Gets the network adapter addresses.</summary>
		StringCollection MacAddresses { get; }
	}

	/// <summary>
	/// A period from a start to an expiry.
	/// </summary>
	public interface ITimeStamp
	{
		/// <summary>Gets or sets the start.</summary>
		DateTime Start { get; set; }
		/// <summary>Gets or sets the expiry.</summary>
		DateTime Expire { get; set; }
	}

	/// <summary>
	/// Default <see cref="ILicenseInfo"/>; serializable, since the licence file holds it encrypted.
	/// </summary>
	[Serializable]
	internal sealed class LicenseInfo : ILicenseInfo
	{
		private Guid _activationKey;
		private bool _isBeta;
		private ISystemInfo _systemInfo;
		private ITimeStamp _serverTimeStamp;
		private ITimeStamp _clientTimeStamp;

		public Guid ActivationKey
		{
			get{ return _activationKey;}
			set{ _activationKey = value;}
		}

		public bool IsBeta
		{
			get{ return _isBeta;}
			set{ _isBeta = value;}
		}

		public ISystemInfo SystemInfo
		{
			get{ return _systemInfo;}
			set{ _systemInfo = value;}
		}

		public ITimeStamp ServerTimeStamp
		{
			get{ return _serverTimeStamp;}
			set{ _serverTimeStamp = value;}
		}

		public ITimeStamp ClientTimeStamp
		{
			get{ return _clientTimeStamp;}
			set{ _clientTimeStamp = value;}
		}
	}

	/// <summary>
	/// Default <see cref="ISystemInfo"/>.
	/// </summary>
	[Serializable]
	internal sealed class SystemInfo : ISystemInfo
	{
		private OperatingSystem _os;
		private readonly StringCollection _cpuSerials = new StringCollection();
		private readonly StringCollection _diskSerials = new StringCollection();
		private readonly StringCollection _macAddresses = new StringCollection();

		public OperatingSystem OS
		{
			get{ return _os;}
			set{ _os = value;}
		}

		public StringCollection CpuSerials
		{
			get{ return _cpuSerials;}
		}

		public StringCollection DiskSerials
		{
			get{ return _diskSerials;}
		}

		public StringCollection MacAddresses
		{
			get{ return _macAddresses;}
		}
	}

	/// <summary>
	/// Default <see cref="ITimeStamp"/>.
	/// </summary>
	[Serializable]
	internal sealed class TimeStamp : ITimeStamp
	{
		private DateTime _start;
		private DateTime _expire;

		public DateTime Start
		{
			get{ return _start;}
			set{ _start = value;}
		}

		public DateTime Expire
		{
			get{ return _expire;}
			set{ _expire = value;}
		}
	}
}
