using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.XpControls;
using Xunit;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>The XP controls as the Control Center uses them; they need the X display (xvfb-run).</summary>
    // Mono's Windows Forms in the test host serves one thread at a time: these run with the other in-process forms.
    [Collection("Environment")]
    public class XpControlsTests
    {
        private sealed class ClickableTree : XpTreeListView
        {
            public void ClickColumn(int column)
            {
                OnColumnClick(new ColumnClickEventArgs(column));
            }
        }

        private static XpTreeListNode Node(string text, string category, params XpTreeListNode[] children)
        {
            XpTreeListNode node = new XpTreeListNode();
            node.Text = text;
            node.SubItems.Add(category);
            foreach (XpTreeListNode child in children)
            {
                node.Nodes.Add(child);
            }
            return node;
        }

        private static string[] Rows(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        [Fact]
        public void TreeShowsSortedTopLevelRowsAndFollowsSelection()
        {
            XpTreeListView tree = new XpTreeListView();
            tree.Columns.AddRange(new XpToggleColumnHeader[] { new XpToggleColumnHeader(), new XpToggleColumnHeader() });
            // A list view reports selection changes once its window exists, as on a shown form.
            tree.CreateControl();
            int changes = 0;
            tree.SelectedItemChanged += delegate { changes++; };
            XpTreeListNode spyware = Node("b", "Adware", Node("z", ""), Node("y", ""));
            spyware.Nodes.Sort();

            tree.BeginUpdate();
            tree.Nodes.Add(spyware);
            tree.Nodes.Add(Node("c", "Worm"));
            tree.Nodes.Add(Node("a", "Trojan"));
            Assert.Empty(tree.Items);
            tree.EndUpdate();
            tree.Nodes.Sort();

            Assert.Equal(new[] { "a", "b", "c" }, Rows(tree));
            Assert.Equal(new[] { "y", "z" }, new[] { spyware.Nodes[0].Text, spyware.Nodes[1].Text });

            tree.Nodes[1].Selected = true;
            Assert.Same(spyware, tree.SelectedNodes.Single());
            Assert.True(changes > 0);

            changes = 0;
            tree.Nodes.RemoveAt(1);
            Assert.Equal(new[] { "a", "c" }, Rows(tree));
            Assert.Empty(tree.SelectedNodes);
            Assert.True(changes > 0);
        }

        [Fact]
        public void ColumnClickSortsByThatColumnThenTurnsTheOrderRound()
        {
            ClickableTree tree = new ClickableTree();
            XpToggleColumnHeader category = new XpToggleColumnHeader();
            tree.Columns.AddRange(new XpToggleColumnHeader[] { new XpToggleColumnHeader(), category });
            tree.Nodes.Add(Node("a", "Worm"));
            tree.Nodes.Add(Node("b", "Adware"));
            tree.Nodes.Add(Node("c", "Trojan"));

            tree.ClickColumn(1);
            Assert.Equal(new[] { "b", "c", "a" }, Rows(tree));
            Assert.True(category.Selected);

            tree.ClickColumn(1);
            Assert.Equal(new[] { "a", "c", "b" }, Rows(tree));
        }

        [Fact]
        public void ListGroupsItemsByTheGroupColumnAtEndUpdate()
        {
            XpListView list = new XpListView();
            ColumnHeader date = new ColumnHeader();
            list.AutoGroupColumn = date;
            list.AutoGroupMode = true;
            list.Columns.AddRange(new ColumnHeader[] { new ColumnHeader(), date });

            list.BeginUpdate();
            list.Items.Add(new XpListViewItem(new string[] { "10:00", "3/1/2005" }));
            list.Items.Add(new XpListViewItem(new string[] { "09:15", "3/4/2005" }));
            list.Items.Add(new XpListViewItem(new string[] { "14:30", "3/1/2005" }));
            list.EndUpdate();

            Assert.Equal(new[] { "3/1/2005", "3/4/2005" }, list.Groups.Cast<ListViewGroup>().Select(group => group.Header).ToArray());
            Assert.Same(list.Items[0].Group, list.Items[2].Group);

            list.BeginUpdate();
            list.Items.RemoveAt(1);
            list.EndUpdate();
            Assert.Equal("3/1/2005", list.Groups.Cast<ListViewGroup>().Single().Header);
        }

        [Fact]
        public void BusyBarMovesFromStartUntilHidden()
        {
            using (XpBusyBar bar = new XpBusyBar())
            {
                bar.Width = 400;
                bar.StepTimeout = 10;
                bar.Start();
                Assert.True(PumpUntil(() => bar.Position > 0, 3000), "the bar did not move after Start");

                bar.Visible = false;
                int stopped = bar.Position;
                PumpUntil(() => false, 300);
                Assert.Equal(stopped, bar.Position);
            }
        }

        private static bool PumpUntil(Func<bool> done, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }
    }
}
