using System;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// A known spyware: what it is and the actions that find and remove it.
	/// </summary>
	public interface IDefinition
	{
		/// <summary>Gets or sets the definition's id.</summary>
		int Id { get; set; }
		/// <summary>Gets or sets the spyware's name.</summary>
		string Name { get; set; }
		/// <summary>Gets or sets the kind of spyware.</summary>
		ICategory Category { get; set; }
		/// <summary>Gets the actions, in their execution sequence.</summary>
		IActionCollection Actions { get; }
	}

	/// <summary>
	/// A kind of spyware, such as adware or a browser hijacker.
	/// </summary>
	public interface ICategory
	{
		/// <summary>Gets or sets the category's id.</summary>
		int Id { get; set; }
		/// <summary>Gets or sets the category's name.</summary>
		string Name { get; set; }
	}

	/// <summary>
	/// A list of <see cref="IDefinition"/>.
	/// </summary>
	public interface IDefinitionCollection : IItemCollection<IDefinition>
	{
		/// <summary>Sorts the definitions by name.</summary>
		void Sort();
	}

	/// <summary>
	/// Default <see cref="IDefinition"/>.
	/// </summary>
	internal sealed class Definition : IDefinition
	{
		private int _id;
		private string _name;
		private ICategory _category;
		private readonly IActionCollection _actions = new ActionCollection();

		public int Id
		{
			get{ return _id;}
			set{ _id = value;}
		}

		public string Name
		{
			get{ return _name;}
			set{ _name = value;}
		}

		public ICategory Category
		{
			get{ return _category;}
			set{ _category = value;}
		}

		public IActionCollection Actions
		{
			get{ return _actions;}
		}
	}

	/// <summary>
	/// Default <see cref="ICategory"/>.
	/// </summary>
	internal sealed class Category : ICategory
	{
		private int _id;
		private string _name;

		public int Id
		{
			get{ return _id;}
			set{ _id = value;}
		}

		public string Name
		{
			get{ return _name;}
			set{ _name = value;}
		}
	}

	/// <summary>
	/// Default <see cref="IDefinitionCollection"/>.
	/// </summary>
	internal sealed class DefinitionCollection : ItemCollection<IDefinition>, IDefinitionCollection
	{
		public void Sort()
		{
			Items.Sort(delegate(IDefinition x, IDefinition y) { return String.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase); });
		}
	}
}
