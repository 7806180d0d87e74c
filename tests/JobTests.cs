/*
 * Checks the library end to end through its public classes, with one test per job: the manager's
 * indexer, Find, state steps and events, each bound control, the button bar, both relation kinds
 * and the status image list. Most tests start from a fetched categories manager holding Books (1),
 * Music (2), Novels (3) and Crime (4) in positions 0 to 3. They show the controls on a form, drive
 * either the manager or the control, and assert on the other side.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Framework.baInterfaces;
using Framework.UI.baWinControls;
using Xunit;

namespace Framework.UI.baWinControls.Tests
{
    /// <summary>One test a job of shared/JOBS.md, through the library's classes as a caller joins them.</summary>
    public class JobTests
    {
        [Fact]
        public void J1_TypedTableBindsAndIndexerReadsAndWritesTheCurrentRow()
        {
            baBindingManager manager = Fixtures.Fetched();
            ((DataTable)manager.DataSource).Rows[0]["ParentId"] = DBNull.Value;

            // Position 0 is Books, and the Name column is index 2, so reading by name or by index
            // gives the same value.
            Assert.Equal("Books", manager["Name"]);
            Assert.Equal("Books", manager[2]);
            // The ParentId just set to DBNull reads back as null through the indexer.
            Assert.Null(manager["ParentId"]);
            // Writing through the indexer changes the table's row itself.
            manager["Name"] = "Atlases";
            Assert.Equal("Atlases", ((DataTable)manager.DataSource).Rows[0]["Name"]);

            // A plain DataTable works as a source too, and it needs no fetch because its row is
            // already there.
            DataTable plain = new DataSet().Tables.Add("Plain");
            plain.Columns.Add("Name", typeof(string));
            plain.Rows.Add("Globe");
            baBindingManager plainManager = new baBindingManager();
            plainManager.DataSource = plain;
            Assert.Equal("Globe", plainManager["Name"]);
            plainManager.ClearDatasource();
            Assert.Equal(0, plain.Rows.Count);
        }

        [Fact]
        public void J2_FindMovesToTheKeyAndExistDoesNotMove()
        {
            // Rows sit in key order, so key 3 is at position 2; Find moves there and returns that
            // position, while Exist only reports whether a key is present and leaves Position at
            // 2.
            baBindingManager manager = Fixtures.Fetched();

            Assert.Equal(2, manager.Find(3));
            Assert.Equal("Novels", manager["Name"]);
            Assert.True(manager.Exist(4));
            Assert.False(manager.Exist(9));
            Assert.Equal(2, manager.Position);

            // A manager that was never fetched has no rows, so Find returns -1 and Exist returns
            // false.
            baBindingManager empty = Fixtures.Categories();
            Assert.Equal(-1, empty.Find(1));
            Assert.False(empty.Exist(1));
        }

        [Fact]
        public void J3_AddEditDeleteAreKeptByConfirmAndRaiseTheirEvents()
        {
            baBindingManager manager = Fixtures.Fetched();
            List<string> raised = new List<string>();
            manager.AddConfirmed += (s, e) => raised.Add("AddConfirmed " + e.BindingManager["Name"]);
            manager.EditConfirmed += (s, e) => raised.Add("EditConfirmed " + e.BindingManager["Name"]);
            manager.DeleteConfirmed += (s, e) => raised.Add("DeleteConfirmed " + e.BindingManager["Name"]);
            manager.TransactionStateChange += (s, was, will) => raised.Add("Change " + will.TransactionState);
            manager.TransactionStateChanging += (s, was, will) => raised.Add("Changing " + will.TransactionState);
            manager.TransactionStateChanged += (s, was, will) => raised.Add("Changed " + will.TransactionState);

            // Entering Add moves the cursor to a new row after the four fetched ones, at position
            // 4; ParentId is set by hand because the fixture column has no default.
            manager.TransactionState = TransactionStateKind.Add;
            Assert.Equal(4, manager.Position);
            manager["ParentId"] = -1;
            manager["Name"] = "Games";
            // Confirm keeps the new row, so Count goes from 4 to 5.
            manager.TransactionState = TransactionStateKind.Confirm;
            Assert.Equal(5, manager.Count);
            Assert.Equal("Games", manager["Name"]);

            manager.Find(2);
            manager.TransactionState = TransactionStateKind.Edit;
            manager["Name"] = "Songs";
            manager.TransactionState = TransactionStateKind.Confirm;
            Assert.Equal("Songs", manager["Name"]);

            // Delete leaves Music, now Songs, current until Confirm removes it; the state then
            // stays Confirm.
            manager.TransactionState = TransactionStateKind.Delete;
            manager.TransactionState = TransactionStateKind.Confirm;
            Assert.False(manager.Exist(2));
            Assert.Equal(TransactionStateKind.Confirm, manager.TransactionState);

            // Each step raises Change, Changing and Changed in that order, and a confirmed step
            // fires its Confirmed event between Change and Changing, while the row is still
            // current, so DeleteConfirmed still reads Songs.
            Assert.Equal(new[]
            {
                "Change Add", "Changing Add", "Changed Add",
                "Change Confirm", "AddConfirmed Games", "Changing Confirm", "Changed Confirm",
                "Change Edit", "Changing Edit", "Changed Edit",
                "Change Confirm", "EditConfirmed Songs", "Changing Confirm", "Changed Confirm",
                "Change Delete", "Changing Delete", "Changed Delete",
                "Change Confirm", "DeleteConfirmed Songs", "Changing Confirm", "Changed Confirm",
            }, raised);
        }

        [Fact]
        public void J4_BindFetchClearAndEnabledReachTheBoundControls()
        {
            baBindingManager manager = Fixtures.Categories();
            IBindingManager moving = manager;
            bool binded = false, fetched = false;
            manager.Binded += (s, e) => binded = true;
            manager.FetchData += (s, e) => fetched = true;
            // Bind leaves the manager in its default state, so Edit makes the box, an Edit
            // control, enabled after Bind.
            manager.DefaultTransactionState = TransactionStateKind.Edit;
            baTextBox box = new baTextBox();

            using (Fixtures.Show(box))
            {
                box.BindingManager = manager;
                box.Behaviour = ComponentUsage.Edit;
                // Before DoFetchData the manager has no rows.
                Assert.True(manager.IsEmpty);
                manager.DoFetchData();
                manager.Bind();
                Assert.True(binded && fetched);
                Assert.Equal(TransactionStateKind.Edit, manager.TransactionState);
                Assert.True(box.Enabled);

                // Enabled on the manager reaches the bound box in both directions.
                manager.Enabled = false;
                Assert.False(box.Enabled);
                manager.Enabled = true;
                Assert.True(box.Enabled);

                // MoveLast lands on position 3 (Crime), and MovePrevious goes back to Novels at
                // position 2.
                moving.MoveLast();
                Assert.Equal(3, moving.Position);
                moving.MovePrevious();
                Assert.Equal("Novels", manager["Name"]);
                // Refresh keeps the transaction state it found.
                manager.Refresh();
                Assert.Equal(TransactionStateKind.Edit, manager.TransactionState);

                manager.ClearDatasource();
                Assert.True(manager.IsEmpty);
            }
        }

        [Fact]
        public void J5_TextBoxShowsFollowsWritesBackAndFollowsTheState()
        {
            baBindingManager manager = Fixtures.Fetched();
            baTextBox box = new baTextBox();

            using (Form form = Fixtures.Show(box))
            {
                box.BindingManager = manager;
                box.TextField = "Name";
                // With Behaviour Edit, the box is enabled in Add and Edit only.
                box.Behaviour = ComponentUsage.Edit;
                Assert.Equal("Books", box.Text);
                // The box follows the cursor, so position 1 shows Music.
                manager.Position = 1;
                Assert.Equal("Music", box.Text);

                manager.TransactionState = TransactionStateKind.Edit;
                Assert.True(box.Enabled);
                box.Text = "Songs";
                // Validation pushes the typed text into the current row before Confirm; Confirm
                // then keeps it and, since the state is no longer Add or Edit, disables the box.
                form.ValidateChildren();
                manager.TransactionState = TransactionStateKind.Confirm;
                Assert.Equal("Songs", manager["Name"]);
                Assert.False(box.Enabled);

                baBindingManager other = Fixtures.Fetched();
                other.Position = 3;
                // After rebinding, the box shows the other manager's row at position 3 and no
                // longer follows the first manager, so putting that manager into Edit leaves the
                // box disabled.
                box.BindingManager = other;
                Assert.Equal("Crime", box.Text);
                manager.TransactionState = TransactionStateKind.Edit;
                Assert.False(box.Enabled);
            }
        }

        [Fact]
        public void J6_ComboBoxListsTheRowsAndItsItems()
        {
            baBindingManager manager = Fixtures.Fetched();
            baComboBox combo = new baComboBox();

            using (Fixtures.Show(combo))
            {
                combo.BindingManager = manager;
                combo.TextField = "Name";
                combo.ValueField = "Id";
                combo.Behaviour = ComponentUsage.Browse;

                // There is one item per row, and item 1 is Music; moving the manager to position 2
                // selects Novels, whose Id 3 comes from the combo's ValueField.
                Assert.Equal(4, combo.ListItems.Count);
                Assert.Equal("Music", combo.GetItemText(combo.ListItems[1]));
                manager.Position = 2;
                Assert.Equal(3, combo.SelectedValue);

                // As a Browse control the combo is disabled while Edit waits, and it is enabled
                // again after Confirm.
                manager.TransactionState = TransactionStateKind.Edit;
                Assert.False(combo.Enabled);
                manager.TransactionState = TransactionStateKind.Confirm;
                Assert.True(combo.Enabled);
            }

            baComboBox unbound = new baComboBox();
            using (Fixtures.Show(unbound))
            {
                // Without a manager, edits through ListItems land in the combo's own Items.
                unbound.ListItems.Insert(0, "one");
                unbound.ListItems[0] = "two";
                Assert.True(unbound.ListItems.Contains("two"));
                unbound.ListItems.Remove("two");
                Assert.Empty(unbound.Items);
            }
        }

        [Fact]
        public void J7_GridShowsTheRowsAndSwapsColoursWithEnabled()
        {
            baBindingManager manager = Fixtures.Fetched();
            baGrid grid = new baGrid();
            // Only this grid gets disabled and enabled colours; the second grid keeps its own, to
            // check that enabling and disabling still leaves its text readable.
            grid.DisableBackColor = Color.Gray;
            grid.EnableBackColor = Color.White;
            grid.DisableHeaderBackColor = Color.Silver;
            grid.EnableHeaderBackColor = Color.Ivory;
            baGrid unset = new baGrid();

            using (Fixtures.Show(grid, unset))
            {
                grid.BindingManager = manager;
                grid.Behaviour = ComponentUsage.Browse;
                unset.BindingManager = manager;
                unset.Behaviour = ComponentUsage.Browse;
                // Row 3 holds Crime, following the fetched order.
                Assert.Equal("Crime", grid.Rows[3].Cells["Name"].Value);

                // Edit disables a Browse grid and switches it to the Disable colours; Confirm
                // switches it back to the Enable ones.
                manager.TransactionState = TransactionStateKind.Edit;
                Assert.False(grid.Enabled);
                Assert.Equal(Color.Gray, grid.DefaultCellStyle.BackColor);
                Assert.Equal(Color.Silver, grid.ColumnHeadersDefaultCellStyle.BackColor);
                Assert.True(Readable(unset));

                manager.TransactionState = TransactionStateKind.Confirm;
                Assert.True(grid.Enabled);
                Assert.Equal(Color.White, grid.DefaultCellStyle.BackColor);
                Assert.Equal(Color.Ivory, grid.ColumnHeadersDefaultCellStyle.BackColor);
                Assert.True(Readable(unset));
            }
        }

        /// <summary>No style of the grid draws its text, plain or selected, in its own background colour.</summary>
        static bool Readable(baGrid grid)
        {
            // Colours are compared by ARGB value because Color equality also compares how a colour
            // was named, so a named and an unnamed colour of the same shade would not match.
            foreach (DataGridViewCellStyle style in new[] { grid.DefaultCellStyle, grid.AlternatingRowsDefaultCellStyle, grid.ColumnHeadersDefaultCellStyle, grid.RowHeadersDefaultCellStyle })
                if (style.ForeColor.ToArgb() == style.BackColor.ToArgb() || style.SelectionForeColor.ToArgb() == style.SelectionBackColor.ToArgb())
                    return false;
            return true;
        }

        [Fact]
        public void J8_TreeShowsRootsLoadsChildrenAndFollowsTheManager()
        {
            baBindingManager manager = Fixtures.Fetched();
            baTreeView tree = Fixtures.Tree<baTreeView>(manager, "Id");
            tree.DisableBackColor = Color.Gray;
            tree.EnableBackColor = Color.White;

            using (Fixtures.Show(tree))
            {
                // Bind fills only the roots; a node's children load when it is first expanded, so
                // Novels exists only after Books is expanded.
                manager.Bind();

                Assert.Equal(new[] { "Books", "Music" }, new[] { tree.Nodes[0].Text, tree.Nodes[1].Text });
                Assert.Equal("Books", tree.SelectedNode.Text);
                tree.Nodes[0].Expand();
                Assert.Equal("Novels", tree.Nodes[0].Nodes[0].Text);

                // Selection and cursor follow each other both ways: selecting Music moves the
                // manager, and Find(3) selects the Novels node.
                tree.SelectedNode = tree.Nodes[1];
                Assert.Equal("Music", manager["Name"]);
                manager.Find(3);
                Assert.Equal("Novels", tree.SelectedNode.Text);
                tree.Nodes[0].Nodes[0].Expand();
                // After Novels is expanded too, the tree holds four loaded nodes: Books, Music,
                // Novels and Crime.
                Assert.Equal(4, tree.Count);

                // Enabled swaps the tree's back colour between the Disable and Enable colours.
                tree.Enabled = false;
                Assert.Equal(Color.Gray, tree.BackColor);
                tree.Enabled = true;
                Assert.Equal(Color.White, tree.BackColor);

                tree.BindingManager = manager;
                manager.Bind();
                int nodes = tree.Count;
                // New followed by Undo makes the tree add the current row as one more node, the
                // same steps the example's Finish uses after an Add.
                manager.TransactionState = TransactionStateKind.New;
                manager.TransactionState = TransactionStateKind.Undo;
                Assert.Equal(nodes + 1, tree.Count);
            }

            baTreeView unset = new baTreeView();
            Color enabled = unset.BackColor;
            unset.Enabled = false;
            unset.Enabled = true;
            // A tree with no colours set keeps its own back colour after Enabled is toggled.
            Assert.Equal(enabled, unset.BackColor);
        }

        class RightClickedTree : baTreeView
        {
            public void RightClick(TreeNode node)
            {
                // OnMouseDown is protected, so this subclass calls it with a right click two
                // pixels inside the node's bounds, where GetNodeAt finds that node.
                OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
            }
        }

        [Fact]
        public void J9_RightClickOnANodeGivesItsMenu()
        {
            baBindingManager manager = Fixtures.Fetched();
            RightClickedTree tree = Fixtures.Tree<RightClickedTree>(manager, "Id");

            using (Fixtures.Show(tree))
            {
                manager.Bind();

                tree.RightClick(tree.Nodes[1]);
                // The right click selects the node and builds its menu of Open, Edit and Delete,
                // each with the node's text and an ampersand marking the access key.
                Assert.Same(tree.Nodes[1], tree.SelectedNode);
                Assert.Equal(new[] { "&Open Music", "&Edit Music", "&Delete Music" },
                    new[] { tree.ContextMenu.MenuItems[0].Text, tree.ContextMenu.MenuItems[1].Text, tree.ContextMenu.MenuItems[2].Text });
            }
        }

        [Fact]
        public void J10_ButtonBarRaisesClicksAndFollowsTheManager()
        {
            baBindingManager manager = Fixtures.Fetched();
            AddEditDel bar = new AddEditDel();
            baTextBox box = new baTextBox();
            List<string> clicks = new List<string>();
            bar.AddClick += (s, e) => clicks.Add("Add " + e.TransactionState);
            bar.EditClick += (s, e) => clicks.Add("Edit " + e.TransactionState);
            bar.DeleteClick += (s, e) => clicks.Add("Delete " + e.TransactionState);
            bar.ConfirmClick += (s, e) => clicks.Add("Confirm " + e.TransactionState);

            using (Fixtures.Show(bar, box))
            {
                bar.BindingManager = manager;
                box.BindingManager = manager;
                box.Behaviour = ComponentUsage.Edit;
                // Binding the bar gives it an AddEditDelCtrl, whose rule sets the button states
                // checked below.
                Assert.IsType<Framework.UI.baController.AddEditDelCtrl>(bar.Controller);
                Button[] buttons = { (Button)bar.AddButton, (Button)bar.EditButton, (Button)bar.DeleteButton, (Button)bar.ConfirmButton };
                Assert.Equal(new[] { "Add", "Edit", "Delete", "Confirm" }, Array.ConvertAll(buttons, b => b.Text));

                manager.TransactionState = TransactionStateKind.Edit;
                // In Edit, only Edit (which cancels on a second click) and Confirm are enabled,
                // and the box, an Edit control, is enabled too.
                Assert.Equal(new[] { false, true, false, true }, Array.ConvertAll(buttons, b => b.Enabled));
                Assert.True(box.Enabled);
                // PerformClick on the enabled Edit and Confirm buttons raises their events, each
                // carrying the bar's state Edit.
                buttons[1].PerformClick();
                buttons[3].PerformClick();

                manager.TransactionState = TransactionStateKind.Confirm;
                // After Confirm, Add, Edit and Delete are enabled and Confirm is disabled; the box
                // is disabled.
                Assert.Equal(new[] { true, true, true, false }, Array.ConvertAll(buttons, b => b.Enabled));
                Assert.False(box.Enabled);
                buttons[0].PerformClick();
                buttons[2].PerformClick();
                // Add and Delete both report Confirm, so clicking a button raises its event
                // without changing the bar's state.
                Assert.Equal(new[] { "Edit Edit", "Confirm Edit", "Add Confirm", "Delete Confirm" }, clicks);
            }
        }

        [Fact]
        public void J11_MasterDetailFetchesTheDetailOfTheCurrentMasterAndFollowsIt()
        {
            baBindingManager categories = Fixtures.Categories();
            baBindingManager products = Fixtures.Products();
            categories.DefaultTransactionState = TransactionStateKind.MoreRecords;
            // Bind fetches the master and sets the detail's Filter from the current master's Id
            // (1), so the detail holds Atlas and Bible.
            Fixtures.Relation(RelationKind.MasterDetail, categories, products).Bind();
            Assert.Equal(4, categories.Count);
            Assert.Equal("CategoryId = 1", products.Filter);
            Assert.Equal(new[] { "Atlas", "Bible" }, Names(products));

            // Moving the master refetches the detail with the new Id: Music brings Flute, and
            // Novels, which has no products, leaves the table empty, so the earlier rows are
            // cleared each time.
            categories.Find(2);
            Assert.Equal(new[] { "Flute" }, Names(products));
            categories.Find(3);
            Assert.Empty(Names(products));
        }

        static string[] Names(baBindingManager manager)
        {
            DataTable table = (DataTable)manager.DataSource;
            // Names reads the table itself, not the manager, so it lists exactly the rows the last
            // fetch left.
            return Array.ConvertAll(table.Select(), row => (string)row["Name"]);
        }

        [Fact]
        public void J12_LookupFindsTheMasterRowOfTheDetailsForeignKey()
        {
            baBindingManager categories = Fixtures.Categories();
            baBindingManager products = Fixtures.Products();
            // The Filter set here does not limit the Lookup fetch, so all three products arrive,
            // and the master moves to the category of the current product, Atlas in Books.
            products.Filter = "CategoryId = 2";
            Fixtures.Relation(RelationKind.Lookup, categories, products).Bind();
            Assert.Equal(3, products.Count);
            Assert.Equal("Books", categories["Name"]);

            // Position 2 is Flute, whose CategoryId 2 moves the master to Music.
            products.Position = 2;
            Assert.Equal("Music", categories["Name"]);
        }

        [Fact]
        public void J13_StatusImageListHoldsEightImages()
        {
            Assert.Equal(8, new baLogInRestoreImageList().GetImageList().Images.Count);
        }
    }
}
