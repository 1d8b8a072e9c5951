using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// A tree with columns: the rows of a details list view are its Nodes, each indented by its
	/// level after an expand box, its icon from SmallImageList and its text. Clicking the box or
	/// double-clicking the row opens or shuts a node; clicking a column sorts by it. Selection
	/// changes raise SelectedItemChanged.
	/// </summary>
	public class XpTreeListView : ListView
	{
		private const int Indent = 16;
		private readonly XpTreeListNodeCollection _nodes;
		private int _updating;
		private bool _rebuilding;
		private int _sortColumn = -1;
		private bool _descending;
		private XpTreeListNode _pressed;

		public event EventHandler SelectedItemChanged;

		public XpTreeListView()
		{
			_nodes = new XpTreeListNodeCollection(this, null);
			View = View.Details;
			FullRowSelect = true;
			HideSelection = false;
			OwnerDraw = true;
			RowSelectColor = SystemColors.Highlight;
			ColumnSortColor = SystemColors.Window;
			GridLineColor = SystemColors.Control;
		}

		/// <summary>
		/// The top-level nodes.
		/// </summary>
		public XpTreeListNodeCollection Nodes
		{
			get { return _nodes; }
		}

		/// <summary>
		/// The selected nodes among the rows shown.
		/// </summary>
		public List<XpTreeListNode> SelectedNodes
		{
			get
			{
				List<XpTreeListNode> nodes = new List<XpTreeListNode>();
				foreach (XpTreeListNode node in Items)
				{
					if (node.Selected)
					{
						nodes.Add(node);
					}
				}
				return nodes;
			}
		}

		/// <summary>
		/// The background of the cells of the column the tree is sorted by.
		/// </summary>
		public Color ColumnSortColor { get; set; }

		/// <summary>
		/// The background of the selected rows.
		/// </summary>
		public Color RowSelectColor { get; set; }

		/// <summary>
		/// The colour of the lines between rows, drawn when ShowLines is on.
		/// </summary>
		public Color GridLineColor { get; set; }

		public bool ShowLines { get; set; }

		/// <summary>
		/// Whether top-level nodes get an expand box; without it they open by double-click.
		/// </summary>
		public bool ShowRootLines { get; set; }

		/// <summary>
		/// Whether a rebuild scrolls the first selected row into view.
		/// </summary>
		public new bool EnsureVisible { get; set; }

		/// <summary>
		/// The menu shown when a row is right-clicked.
		/// </summary>
		public ContextMenu ItemMenu { get; set; }

		// Kept as the designer sets them: this list's header, hot-tracking and row height are
		// Mono's own.
		public Color ColumnTrackColor { get; set; }
		public Color RowTrackColor { get; set; }
		public ContextMenu HeaderMenu { get; set; }
		public int ItemHeight { get; set; }
		public bool MouseActivte { get; set; }

		public new void BeginUpdate()
		{
			_updating++;
			base.BeginUpdate();
		}

		public new void EndUpdate()
		{
			if (_updating > 0 && --_updating == 0)
			{
				Rebuild();
			}
			base.EndUpdate();
		}

		/// <summary>
		/// Brings the rows, and so the scrollbars, in line with the nodes.
		/// </summary>
		public void AdjustScrollbars()
		{
			Rebuild();
		}

		/// <summary>
		/// Shuts every node, leaving the top-level rows.
		/// </summary>
		public void CollapseAll()
		{
			Collapse(_nodes);
			Rebuild();
		}

		private static void Collapse(XpTreeListNodeCollection nodes)
		{
			foreach (XpTreeListNode node in nodes)
			{
				node.Expanded = false;
				if (node.HasChildren)
				{
					Collapse(node.Nodes);
				}
			}
		}

		/// <summary>
		/// Shows the nodes whose parents are all expanded as rows, keeping their selection; does
		/// nothing between BeginUpdate and EndUpdate.
		/// </summary>
		internal void Rebuild()
		{
			if (_updating > 0)
			{
				return;
			}
			List<XpTreeListNode> rows = new List<XpTreeListNode>();
			AddRows(_nodes, rows);
			List<XpTreeListNode> selected = SelectedNodes;
			_rebuilding = true;
			try
			{
				base.BeginUpdate();
				Items.Clear();
				Items.AddRange(rows.ToArray());
				foreach (XpTreeListNode node in selected)
				{
					if (node.ListView == this)
					{
						node.Selected = true;
					}
				}
				base.EndUpdate();
			}
			finally
			{
				_rebuilding = false;
			}
			if (EnsureVisible && SelectedIndices.Count > 0)
			{
				base.EnsureVisible(SelectedIndices[0]);
			}
			if (SelectedNodes.Count != selected.Count)
			{
				OnSelectedItemChanged(EventArgs.Empty);
			}
		}

		private static void AddRows(XpTreeListNodeCollection nodes, List<XpTreeListNode> rows)
		{
			foreach (XpTreeListNode node in nodes)
			{
				rows.Add(node);
				if (node.Expanded && node.HasChildren)
				{
					AddRows(node.Nodes, rows);
				}
			}
		}

		private void Toggle(XpTreeListNode node)
		{
			if (node.HasChildren)
			{
				node.Expanded = !node.Expanded;
				Rebuild();
			}
		}

		/// <summary>
		/// The left edge of a node's expand box; the icon and text follow it.
		/// </summary>
		private int BoxLeft(XpTreeListNode node)
		{
			return (node.Level + (ShowRootLines ? 1 : 0) - 1) * Indent;
		}

		protected virtual void OnSelectedItemChanged(EventArgs e)
		{
			if (SelectedItemChanged != null)
			{
				SelectedItemChanged(this, e);
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (!_rebuilding)
			{
				base.OnSelectedIndexChanged(e);
				OnSelectedItemChanged(e);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			_pressed = GetItemAt(e.X, e.Y) as XpTreeListNode;
			base.OnMouseDown(e);
			int box = _pressed == null ? -1 : BoxLeft(_pressed);
			if (e.Button == MouseButtons.Left && box >= 0 && e.X >= box && e.X < box + Indent)
			{
				Toggle(_pressed);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Right && ItemMenu != null && _pressed != null)
			{
				ItemMenu.Show(this, e.Location);
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			if (_pressed != null)
			{
				Toggle(_pressed);
			}
			base.OnDoubleClick(e);
		}

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			_descending = e.Column == _sortColumn && !_descending;
			_sortColumn = e.Column;
			foreach (ColumnHeader column in Columns)
			{
				XpToggleColumnHeader header = column as XpToggleColumnHeader;
				if (header != null)
				{
					header.Selected = column.Index == _sortColumn;
				}
			}
			BeginUpdate();
			_nodes.Sort(_sortColumn, _descending, true);
			EndUpdate();
			base.OnColumnClick(e);
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			XpTreeListNode node = (XpTreeListNode)e.Item;
			Rectangle bounds = e.Bounds;
			if (e.ColumnIndex == 0)
			{
				bounds.Width = Columns[0].Width;
			}
			Color back = node.Selected ? RowSelectColor : e.ColumnIndex == _sortColumn ? ColumnSortColor : BackColor;
			using (SolidBrush brush = new SolidBrush(back))
			{
				e.Graphics.FillRectangle(brush, bounds);
			}
			int x = bounds.Left + 2;
			if (e.ColumnIndex == 0)
			{
				int box = BoxLeft(node);
				if (node.HasChildren && box >= 0)
				{
					Rectangle glyph = new Rectangle(bounds.Left + box + 4, bounds.Top + (bounds.Height - 9) / 2, 8, 8);
					e.Graphics.FillRectangle(SystemBrushes.Window, glyph);
					e.Graphics.DrawRectangle(SystemPens.ControlDark, glyph);
					int middle = glyph.Top + 4;
					e.Graphics.DrawLine(SystemPens.ControlText, glyph.Left + 2, middle, glyph.Right - 2, middle);
					if (!node.Expanded)
					{
						e.Graphics.DrawLine(SystemPens.ControlText, glyph.Left + 4, glyph.Top + 2, glyph.Left + 4, glyph.Bottom - 2);
					}
				}
				x = bounds.Left + box + Indent;
				if (SmallImageList != null && node.ImageIndex >= 0 && node.ImageIndex < SmallImageList.Images.Count)
				{
					SmallImageList.Draw(e.Graphics, x, bounds.Top + (bounds.Height - SmallImageList.ImageSize.Height) / 2, node.ImageIndex);
					x += SmallImageList.ImageSize.Width + 2;
				}
			}
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, Font, new Rectangle(x, bounds.Top, bounds.Right - x, bounds.Height), node.Selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
			if (ShowLines)
			{
				using (Pen pen = new Pen(GridLineColor))
				{
					e.Graphics.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
				}
			}
		}
	}
}
