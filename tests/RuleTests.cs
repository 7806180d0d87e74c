/*
 * Tests that pin down how transaction states drive control enabling, record changes and tree
 * nodes. The enabling tests set each state in turn on the same control or button bar and read its
 * Enabled flags back. The binding-manager tests take a fetched table from Fixtures, move through
 * Add, Edit or Delete and then Cancel, Undo or Confirm, and check the row count, position and
 * values. The tree tests bind a baTreeView to the manager and check nodes after state changes. A
 * last test walks a provider-built tree to a deep node by id.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Framework.baInterfaces;
using Framework.Lib;
using Framework.UI.baController;
using Framework.UI.baWinControls;
using Xunit;

namespace Framework.UI.baWinControls.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void TransactionStateCtrl_EnablesEditFieldsInAddEditAndBrowsersOutsideThem()
        {
            baTextBox box = new baTextBox();
            // Both controllers wrap the same box, so after each SetTransactionStateState call
            // box.Enabled shows only the controller that was just called.
            TransactionStateCtrl edit = TransactionStateCtrl.GetTransactionStateCtrl(box, ComponentUsage.Edit);
            TransactionStateCtrl browse = TransactionStateCtrl.GetTransactionStateCtrl(box, ComponentUsage.Browse);
            TransactionStateKind[] states =
            {
                TransactionStateKind.None, TransactionStateKind.Disable, TransactionStateKind.Add,
                TransactionStateKind.Edit, TransactionStateKind.Delete, TransactionStateKind.Confirm, TransactionStateKind.MoreRecords
            };

            // The edit-usage control is enabled only in Add and Edit; the browse-usage one below
            // is enabled only in Confirm and MoreRecords, so no state enables both.
            Assert.Equal(new[] { false, false, true, true, false, false, false },
                Array.ConvertAll(states, state => { edit.SetTransactionStateState(state); return box.Enabled; }));
            Assert.Equal(new[] { false, false, false, false, false, true, true },
                Array.ConvertAll(states, state => { browse.SetTransactionStateState(state); return box.Enabled; }));
        }

        [Fact]
        public void AddEditDelCtrl_EnablesTheButtonsThatFitTheState()
        {
            AddEditDel bar = new AddEditDel();
            // Each call builds a new AddEditDelCtrl over the same bar and reads the buttons after
            // its constructor runs, giving one letter per enabled button in the order Add, Edit,
            // Delete, Confirm, or a dash for a disabled one.
            Func<TransactionStateKind, string> buttons = state =>
            {
                new AddEditDelCtrl(bar, state);
                return string.Concat(bar.AddButton.Enabled ? "A" : "-", bar.EditButton.Enabled ? "E" : "-",
                    bar.DeleteButton.Enabled ? "D" : "-", bar.ConfirmButton.Enabled ? "C" : "-");
            };

            Assert.Equal("----", buttons(TransactionStateKind.None));
            Assert.Equal("----", buttons(TransactionStateKind.Disable));
            // In Add only Add and Confirm are enabled, giving "A--C"; Browse enables the three
            // action buttons but not Confirm.
            Assert.Equal("A--C", buttons(TransactionStateKind.Add));
            Assert.Equal("-E-C", buttons(TransactionStateKind.Edit));
            Assert.Equal("--DC", buttons(TransactionStateKind.Delete));
            Assert.Equal("AED-", buttons(TransactionStateKind.Browse));
        }

        [Fact]
        public void AddThenCancelDropsTheRowAndReturnsToTheOldPosition()
        {
            baBindingManager manager = Fixtures.Fetched();
            manager.Position = 1;

            // Entering Add appends a row, so the count goes from 4 to 5; Cancel must drop that row
            // and put the position back at 1.
            manager.TransactionState = TransactionStateKind.Add;
            Assert.Equal(5, manager.Count);
            manager.TransactionState = TransactionStateKind.Cancel;

            Assert.Equal(4, manager.Count);
            Assert.Equal(1, manager.Position);
            Assert.Equal("Music", manager["Name"]);
        }

        [Fact]
        public void EditThenUndoRestoresTheSavedValues()
        {
            baBindingManager manager = Fixtures.Fetched();

            manager.TransactionState = TransactionStateKind.Edit;
            manager["Name"] = "Comics";
            // Undo must restore the value both through the manager and in the underlying DataTable
            // row.
            manager.TransactionState = TransactionStateKind.Undo;

            Assert.Equal("Books", manager["Name"]);
            Assert.Equal("Books", ((DataTable)manager.DataSource).Rows[0]["Name"]);
        }

        [Fact]
        public void DeleteThenConfirmOfTheOnlyRowLeavesNoPositionAndBrowse()
        {
            baBindingManager manager = Fixtures.Categories();
            ((DataTable)manager.DataSource).Rows.Add(1, -1, "Books");

            manager.TransactionState = TransactionStateKind.Delete;
            manager.TransactionState = TransactionStateKind.Confirm;

            Assert.True(manager.IsEmpty);
            // With no rows left, Position must be -1 and the state falls back to Browse.
            Assert.Equal(-1, manager.Position);
            Assert.Equal(TransactionStateKind.Browse, manager.TransactionState);
        }

        [Fact]
        public void IndexerErrorNamesTheMethodAndKeepsTheCause()
        {
            baBindingManager manager = Fixtures.Fetched();

            // "Colour" is not a column, so the indexer getter must wrap the ArgumentException in a
            // baException.
            baException error = Assert.Throws<baException>(() => manager["Colour"]);

            Assert.IsAssignableFrom<ArgumentException>(error.InnerException);
            Assert.Contains("baBindingManager.get_Item", error.Message);
            // The wrapper's message must hold both the method name and the cause's own message.
            Assert.Contains(error.InnerException.Message, error.Message);
        }

        [Fact]
        public void TreeWithAnEmptyFieldNameDoesNotBind()
        {
            baBindingManager manager = Fixtures.Fetched();
            // The empty string is passed as the tree's field name, and after Bind the tree must
            // hold no nodes.
            baTreeView tree = Fixtures.Tree<baTreeView>(manager, "");

            // The tree is shown only inside this block, and the object Show returns is disposed
            // when the block ends.
            using (Fixtures.Show(tree))
            {
                manager.Bind();
                Assert.Equal(0, tree.Count);
            }
        }

        [Fact]
        public void TreeUndoLeavingNewAddsTheCurrentRowAsANode()
        {
            baBindingManager manager = Fixtures.Fetched();
            baTreeView tree = Fixtures.Tree<baTreeView>(manager, "Id");

            using (Fixtures.Show(tree))
            {
                manager.Find(2);
                manager.Bind();
                // Going to New and then Undo must add the current row as a node under the second
                // root, with a Parent_Id of -1.
                manager.TransactionState = TransactionStateKind.New;
                manager.TransactionState = TransactionStateKind.Undo;

                Assert.Equal("Music", tree.Nodes[1].Nodes[0].Text);
                Assert.Equal(-1, ((TreeNodeDatabase)tree.Nodes[1].Nodes[0]).Parent_Id);
            }
        }

        [Fact]
        public void TreeUndoLeavingFindRelabelsAndDelRemovesTheSelectedChildNode()
        {
            baBindingManager manager = Fixtures.Fetched();
            baTreeView tree = Fixtures.Tree<baTreeView>(manager, "Id");

            using (Fixtures.Show(tree))
            {
                manager.Bind();
                manager.Find(3);
                manager.TransactionState = TransactionStateKind.Edit;
                manager["Name"] = "Fiction";
                manager.TransactionState = TransactionStateKind.Confirm;
                // Leaving Find through Undo must relabel the node with the name confirmed by the
                // edit.
                manager.TransactionState = TransactionStateKind.Find;
                manager.TransactionState = TransactionStateKind.Undo;
                Assert.Equal("Fiction", tree.Nodes[0].Nodes[0].Text);
                Assert.Equal("Fiction", ((TreeNodeDatabase)tree.Nodes[0].Nodes[0]).Text);

                // Del is set on the tree itself, not the manager, and must remove the child node
                // that Find(3) selected.
                tree.TransactionState = TransactionStateKind.Del;
                Assert.Empty(tree.Nodes[0].Nodes);
            }
        }

        [Fact]
        public void FindNodeByIdOpensTheCollapsedParents()
        {
            DataProviderDatabase provider = new DataProviderDatabase("Id", "ParentId", "Name");
            provider.DataTable = (DataTable)Fixtures.Fetched().DataSource;
            TreeViewStrategy tree = new TreeViewStrategy();
            // Root nodes are built with a dummy child, so their children are not loaded yet.
            provider.RequestRootNodes(tree);
            Assert.True(((TreeNodeBase)tree.Nodes[0]).HasDummyNode);

            // Finding id 4 must load the collapsed ancestors, so the result links through Novels
            // to the first root.
            TreeNodeDatabase crime = provider.FindNodeById(tree.Nodes, 4);

            Assert.Equal("Crime", crime.Text);
            Assert.Equal("Novels", crime.Parent.Text);
            Assert.Same(tree.Nodes[0], crime.Parent.Parent);
        }
    }
}
