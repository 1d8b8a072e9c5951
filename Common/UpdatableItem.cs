using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// A component that the online update can replace.
	/// </summary>
	public interface IUpdatableItem
	{
		/// <summary>Gets or sets the file name.</summary>
		string File { get; set; }
		/// <summary>Gets or sets the version.</summary>
		Version Version { get; set; }
		/// <summary>Gets or sets the release date.</summary>
		DateTime ReleaseDate { get; set; }
		/// <summary>Gets or sets the length of the update package.</summary>
		long Length { get; set; }
		/// <summary>Gets or sets where the update package is downloaded from.</summary>
		Uri Url { get; set; }
		/// <summary>Gets or sets the Base64 MD5 hash of the update package.</summary>
		string Hash { get; set; }
	}

	/// <summary>
	/// A list of <see cref="IUpdatableItem"/>.
	/// </summary>
	public interface IUpdatableItemCollection : IItemCollection<IUpdatableItem>
	{
		/// <summary>Removes every item.</summary>
		void Clear();
	}

	/// <summary>
	/// Marks an assembly as an updatable component, with its release date.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class UpdatableFileAttribute : Attribute
	{
		private readonly DateTime _releaseDate;

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdatableFileAttribute"/> class.
		/// </summary>
		/// <param name="releaseDate">The release date, in invariant culture (for example "2005-06-30").</param>
		public UpdatableFileAttribute(string releaseDate)
		{
			_releaseDate = DateTime.Parse(releaseDate, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>Gets the release date.</summary>
		public DateTime ReleaseDate
		{
			get{ return _releaseDate;}
		}
	}

	/// <summary>
	/// Default <see cref="IUpdatableItem"/>.
	/// </summary>
	internal sealed class UpdatableItem : IUpdatableItem
	{
		private string _file;
		private Version _version;
		private DateTime _releaseDate;
		private long _length;
		private Uri _url;
		private string _hash;

		public string File
		{
			get{ return _file;}
			set{ _file = value;}
		}

		public Version Version
		{
			get{ return _version;}
			set{ _version = value;}
		}

		public DateTime ReleaseDate
		{
			get{ return _releaseDate;}
			set{ _releaseDate = value;}
		}

		public long Length
		{
			get{ return _length;}
			set{ _length = value;}
		}

		public Uri Url
		{
			get{ return _url;}
			set{ _url = value;}
		}

		public string Hash
		{
			get{ return _hash;}
			set{ _hash = value;}
		}
	}

	/// <summary>
	/// Default <see cref="IUpdatableItemCollection"/>.
	/// </summary>
	internal sealed class UpdatableItemCollection : ItemCollection<IUpdatableItem>, IUpdatableItemCollection
	{
		public void Clear()
		{
			Items.Clear();
		}
	}
}
