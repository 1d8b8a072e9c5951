using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>A list behind the collection interfaces.</summary>
	internal class ItemCollection<T> : IItemCollection<T>
	{
		private readonly List<T> _items = new List<T>();

		public int Count
		{
			get { return _items.Count; }
		}

		public bool IsEmpty
		{
			get { return _items.Count == 0; }
		}

		public T this[int index]
		{
			get { return _items[index]; }
		}

		public void Add(T item)
		{
			_items.Add(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		/// <summary>Gets the list itself, for the collections that sort or clear it.</summary>
		protected List<T> Items
		{
			get { return _items; }
		}
	}

	internal sealed class ActionCollection : ItemCollection<IAction>, IActionCollection
	{
		public void Remove(IAction action)
		{
			Items.Remove(action);
		}
	}

	internal sealed class FileEntryCollection : ItemCollection<IFileEntry>, IFileEntryCollection
	{
	}

	internal sealed class RegistryKeyCollection : ItemCollection<IRegistryKey>, IRegistryKeyCollection
	{
	}

	internal sealed class ProcessAction : IProcessAction
	{
		public int ExecutionSequence { get; set; }
		public string FileLocation { get; set; }
		public string Name { get; set; }
		public bool IsKnown { get; set; }
		public bool IsService { get; set; }
	}

	internal sealed class FileSystemAction : IFileSystemAction
	{
		private readonly IFileEntryCollection _fileEntries = new FileEntryCollection();

		public int ExecutionSequence { get; set; }
		public string Path { get; set; }
		public bool DeleteAll { get; set; }

		public IFileEntryCollection FileEntries
		{
			get { return _fileEntries; }
		}
	}

	internal sealed class RegistryAction : IRegistryAction
	{
		private readonly IRegistryKeyCollection _keys = new RegistryKeyCollection();

		public int ExecutionSequence { get; set; }
		public RegistryHive Hive { get; set; }
		public string Path { get; set; }
		public bool DeleteAll { get; set; }

		public IRegistryKeyCollection Keys
		{
			get { return _keys; }
		}
	}

	internal sealed class CustomActionInfo : ICustomActionInfo
	{
		public int ExecutionSequence { get; set; }
		public string TypeName { get; set; }
		public IAssemblyInfo Assembly { get; set; }
	}

	internal sealed class AssemblyInfo : IAssemblyInfo
	{
		public string File { get; set; }
	}

	internal sealed class FileEntry : IFileEntry
	{
		public string Name { get; set; }
		public bool ComUnregister { get; set; }
	}

	internal sealed class RegistryKeyEntry : IRegistryKey
	{
		public string Key { get; set; }
		public string Value { get; set; }
	}
}
