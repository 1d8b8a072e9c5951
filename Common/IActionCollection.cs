using System.Collections.Generic;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// A list of items read by index, as the action collections are, or in a foreach, as the
	/// Control Center reads the updatable items.
	/// </summary>
	public interface IItemCollection<T> : IEnumerable<T>
	{
		/// <summary>Gets the number of items.</summary>
		int Count { get; }

		/// <summary>Gets whether the collection holds no item.</summary>
		bool IsEmpty { get; }

		/// <summary>Gets the item at the index.</summary>
		T this[int index] { get; }

		/// <summary>Adds an item at the end.</summary>
		void Add(T item);
	}

	/// <summary>The actions of a definition or of a custom action's scan.</summary>
	public interface IActionCollection : IItemCollection<IAction>
	{
		/// <summary>Removes the action, as the clean engine does with the actions it has carried out.</summary>
		void Remove(IAction action);
	}

	/// <summary>The files of a file system action.</summary>
	public interface IFileEntryCollection : IItemCollection<IFileEntry>
	{
	}

	/// <summary>The values of a registry action.</summary>
	public interface IRegistryKeyCollection : IItemCollection<IRegistryKey>
	{
	}
}
