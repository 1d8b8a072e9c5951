using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A node of an XpTreeListView: a row (its Text, SubItems for the other columns, ImageIndex,
	/// Tag, Selected) with child Nodes, shown while every node above it is expanded.
	/// </summary>
	public class XpTreeListNode : ListViewItem
	{
		private XpTreeListNodeCollection _nodes;
		internal XpTreeListNodeCollection Collection;
		internal bool Expanded;

		public XpTreeListNodeCollection Nodes
		{
			get { return _nodes ?? (_nodes = new XpTreeListNodeCollection(null, this)); }
		}

		internal bool HasChildren
		{
			get { return _nodes != null && _nodes.Count > 0; }
		}

		internal XpTreeListNode Parent
		{
			get { return Collection == null ? null : Collection.Owner; }
		}

		internal int Level
		{
			get { return Parent == null ? 0 : Parent.Level + 1; }
		}

		internal XpTreeListView TreeListView
		{
			get { return Collection == null ? null : Collection.TreeListView; }
		}
	}

	/// <summary>
	/// The child nodes of an XpTreeListView or of a node. A change shows at once in the tree that
	/// holds them, or at EndUpdate.
	/// </summary>
	public class XpTreeListNodeCollection : IEnumerable
	{
		private readonly List<XpTreeListNode> _list = new List<XpTreeListNode>();
		private readonly XpTreeListView _tree;
		internal readonly XpTreeListNode Owner;

		internal XpTreeListNodeCollection(XpTreeListView tree, XpTreeListNode owner)
		{
			_tree = tree;
			Owner = owner;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public XpTreeListNode this[int index]
		{
			get { return _list[index]; }
		}

		internal XpTreeListView TreeListView
		{
			get { return _tree ?? (Owner == null ? null : Owner.TreeListView); }
		}

		public void Add(XpTreeListNode node)
		{
			node.Collection = this;
			_list.Add(node);
			Changed();
		}

		public void RemoveAt(int index)
		{
			_list[index].Collection = null;
			_list.RemoveAt(index);
			Changed();
		}

		public void Clear()
		{
			foreach (XpTreeListNode node in _list)
			{
				node.Collection = null;
			}
			_list.Clear();
			Changed();
		}

		/// <summary>
		/// Orders these nodes by their text.
		/// </summary>
		public void Sort()
		{
			Sort(0, false, false);
		}

		/// <summary>
		/// Orders these nodes, and with deep their descendants too, by the text of a column.
		/// </summary>
		internal void Sort(int column, bool descending, bool deep)
		{
			_list.Sort(delegate(XpTreeListNode a, XpTreeListNode b)
			{
				int order = string.Compare(ColumnText(a, column), ColumnText(b, column), StringComparison.CurrentCulture);
				return descending ? -order : order;
			});
			if (deep)
			{
				foreach (XpTreeListNode node in _list)
				{
					if (node.HasChildren)
					{
						node.Nodes.Sort(column, descending, true);
					}
				}
			}
			Changed();
		}

		private static string ColumnText(XpTreeListNode node, int column)
		{
			return column < node.SubItems.Count ? node.SubItems[column].Text : string.Empty;
		}

		private void Changed()
		{
			XpTreeListView tree = TreeListView;
			if (tree != null)
			{
				tree.Rebuild();
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
