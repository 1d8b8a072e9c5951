using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A list view that can put its items in groups by the text of one column: with
	/// AutoGroupMode on, EndUpdate puts each item in the group named by its text in
	/// AutoGroupColumn and drops the groups left empty. ShowInGroups shows the groups (Mono draws
	/// them only with visual styles enabled).
	/// </summary>
	public class XpListView : ListView
	{
		private int _updating;

		/// <summary>
		/// The column whose text names an item's group.
		/// </summary>
		public ColumnHeader AutoGroupColumn { get; set; }

		/// <summary>
		/// Whether EndUpdate groups the items by AutoGroupColumn.
		/// </summary>
		public bool AutoGroupMode { get; set; }

		public bool ShowInGroups
		{
			get { return ShowGroups; }
			set { ShowGroups = value; }
		}

		public new void BeginUpdate()
		{
			_updating++;
			base.BeginUpdate();
		}

		public new void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0)
			{
				Regroup();
			}
			base.EndUpdate();
		}

		private void Regroup()
		{
			if (!AutoGroupMode || AutoGroupColumn == null || AutoGroupColumn.ListView != this)
			{
				return;
			}
			int column = AutoGroupColumn.Index;
			foreach (ListViewItem item in Items)
			{
				string name = column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty;
				ListViewGroup group = Groups[name];
				if (group == null)
				{
					group = Groups.Add(name, name);
				}
				item.Group = group;
			}
			for (int i = Groups.Count - 1; i >= 0; i--)
			{
				if (Groups[i].Items.Count == 0)
				{
					Groups.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// An item of an XpListView, made from the texts of its columns.
	/// </summary>
	public class XpListViewItem : ListViewItem
	{
		public XpListViewItem(string[] items) : base(items)
		{
		}
	}
}
