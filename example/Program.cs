/*
 * Runs a small Windows Forms demo of the binding library. A tree, a name box, a combo and a button
 * bar all share one categories manager, and a grid shows products through a second manager. Two
 * seed tables play the database: each fetch copies from them into the bound tables, and each
 * confirmed add, edit or delete copies the current category back. The bar's clicks go through
 * Toggle and Finish, which step the categories manager through its transaction states, and the
 * tree is kept in step by extra state changes rather than by direct node edits. A Lookup relation
 * joins the two managers, and its Bind runs only when the form loads.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Framework.baInterfaces;
using Framework.UI.baWinControls;
using Framework.UI.baWinControls.Designer;

namespace Example
{
    /// <summary>Categories: a root has ParentId -1, and a new one starts with an empty name.</summary>
    public class CategoryTable : DataTable
    {
        /// <summary>
        /// Ids are generated from 100 on, so categories added in the form land above the seeded ids
        /// 1 to 5.
        /// </summary>
        public CategoryTable() : base("Category")
        {
            DataColumn id = Columns.Add("Id", typeof(int));
            id.AutoIncrement = true;
            id.AutoIncrementSeed = 100;
            // A row added without a parent becomes a root; Toggle overwrites this default with the
            // current category's Id when adding.
            Columns.Add("ParentId", typeof(int)).DefaultValue = -1;
            Columns.Add("Name", typeof(string)).DefaultValue = "";
            PrimaryKey = new[] { id };
        }
    }

    public class ProductTable : DataTable
    {
        public ProductTable() : base("Product")
        {
            DataColumn id = Columns.Add("Id", typeof(int));
            id.AutoIncrement = true;
            Columns.Add("CategoryId", typeof(int));
            Columns.Add("Name", typeof(string));
            PrimaryKey = new[] { id };
        }
    }

    public class MainForm : Form
    {
        // The rows a database would hold: each fetch reads them, each confirmed change writes them.
        readonly CategoryTable seedCategories = new CategoryTable();
        readonly ProductTable seedProducts = new ProductTable();

        /// <summary>
        /// The tables the controls are bound to start empty and are filled only by the managers'
        /// fetches.
        /// </summary>
        readonly CategoryTable categoryTable = new CategoryTable();
        readonly ProductTable productTable = new ProductTable();
        readonly baBindingManager categories = new baBindingManager();
        readonly baBindingManager products = new baBindingManager();
        readonly baBindingRelation relation = new baBindingRelation();

        readonly baTreeView tree = new baTreeView();
        readonly baTextBox nameBox = new baTextBox();
        readonly baComboBox combo = new baComboBox();
        readonly AddEditDel bar = new AddEditDel();
        readonly baGrid grid = new baGrid();

        public MainForm()
        {
            Text = "Categories and products";
            ClientSize = new Size(700, 400);
            Seed();

            DataSet data = new DataSet();
            data.Tables.Add(categoryTable);
            data.Tables.Add(productTable);
            categories.DataSource = categoryTable;
            products.DataSource = productTable;
            // A browsing state, so that Bind leaves the controls enabled.
            categories.DefaultTransactionState = TransactionStateKind.MoreRecords;
            products.DefaultTransactionState = TransactionStateKind.MoreRecords;
            // Merge matches rows by the primary key, so a repeated fetch updates the categories
            // already present instead of adding them twice.
            categories.FetchData += (s, e) => categoryTable.Merge(seedCategories);
            products.FetchData += (s, e) =>
            {
                // Select with the manager's current Filter picks the matching seed rows, and
                // ImportRow adds a copy of each; an empty Filter selects every row.
                foreach (DataRow row in seedProducts.Select(products.Filter))
                    productTable.ImportRow(row);
            };
            // Each confirmed change is copied to the seed rows, so the next fetch returns it; the
            // handler reads the manager's current row, which still holds the category being
            // confirmed.
            categories.AddConfirmed += (s, e) => WriteBack(false);
            categories.EditConfirmed += (s, e) => WriteBack(false);
            categories.DeleteConfirmed += (s, e) => WriteBack(true);
            // The tree learns of a confirmed delete through its own protocol, while its selection
            // is still on the deleted category's node.
            categories.TransactionStateChanged += (s, was, will) =>
            {
                // Only the step from Delete to Confirm counts here; a Confirm reached from Add or
                // Edit is handled in Finish.
                if (was.TransactionState == TransactionStateKind.Delete && will.TransactionState == TransactionStateKind.Confirm)
                    tree.TransactionState = TransactionStateKind.Del;
            };

            tree.SetBounds(10, 10, 220, 380);
            // Id and ParentId give the tree its nesting, and Name gives its node text; the seeded
            // roots carry ParentId -1.
            tree.ValueField = "Id";
            tree.ValueParentField = "ParentId";
            tree.TextField = "Name";
            tree.Behaviour = ComponentUsage.Browse;
            tree.BindingManager = categories;
            nameBox.SetBounds(240, 10, 220, 23);
            // As an Edit control the name box is enabled only during Add and Edit, while the
            // Browse controls are disabled while a change waits for Confirm or Cancel, so the row
            // being changed cannot be left.
            nameBox.Behaviour = ComponentUsage.Edit;
            nameBox.BindingManager = categories;
            nameBox.TextField = "Name";
            combo.SetBounds(470, 10, 220, 23);
            combo.Behaviour = ComponentUsage.Browse;
            combo.BindingManager = categories;
            combo.TextField = "Name";
            combo.ValueField = "Id";
            bar.Location = new Point(237, 40);
            bar.BindingManager = categories;
            grid.SetBounds(240, 80, 450, 310);
            grid.AllowUserToAddRows = false;
            grid.EnableHeaderForeColor = SystemColors.ControlText;
            grid.EnableSelectionBackColor = SystemColors.Highlight;
            grid.EnableSelectionForeColor = SystemColors.HighlightText;
            grid.Behaviour = ComponentUsage.Browse;
            grid.BindingManager = products;
            Controls.AddRange(new Control[] { tree, nameBox, combo, bar, grid });

            // Categories is the master and products the detail, joined on the products' CategoryId
            // column.
            relation.MasterBindingManager = categories;
            relation.DetailBindingManager = products;
            relation.DetailForeignKey = "CategoryId";
            // Choosing a product moves the categories to its category.
            relation.Relation = RelationKind.Lookup;

            // Each click carries the bar's state at that moment, which Toggle compares with the
            // button's own state to tell a first click from a second.
            bar.AddClick += (s, e) => Toggle(e, TransactionStateKind.Add);
            bar.EditClick += (s, e) => Toggle(e, TransactionStateKind.Edit);
            bar.DeleteClick += (s, e) => Toggle(e, TransactionStateKind.Delete);
            bar.ConfirmClick += (s, e) => Finish(TransactionStateKind.Confirm);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Bind runs after the constructor has wired every handler and control, so the first
            // fetch already finds them all in place.
            relation.Bind();
        }

        // A second click on the pressed button cancels. A new category is a child of the current
        // one, whose node is opened first so that its children are loaded before the new node joins.
        void Toggle(AddEditDelEventArgs e, TransactionStateKind state)
        {
            // For example, clicking Edit while the bar is still in Edit cancels the edit instead
            // of starting another.
            if (e.TransactionState == state)
                Finish(TransactionStateKind.Cancel);
            else if (state == TransactionStateKind.Add)
            {
                // The Id is read before the state changes, because entering Add moves the manager
                // onto the new, empty row.
                object parentId = categories["Id"];
                if (tree.SelectedNode != null)
                    tree.SelectedNode.Expand();
                categories.TransactionState = state;
                // Overwrites the ParentId default of -1, so the new category becomes a child of
                // the one that was current.
                categories["ParentId"] = parentId;
            }
            else
                categories.TransactionState = state;
        }

        // After a confirmed add or edit the tree is told through its own protocol: Undo leaving
        // New adds the current row as a node, Undo leaving Find relabels the selected node.
        void Finish(TransactionStateKind state)
        {
            TransactionStateKind was = categories.TransactionState;
            categories.TransactionState = state;
            // For example, Add then Confirm runs Confirm, New, Undo and then MoreRecords; a Cancel
            // is followed straight by MoreRecords.
            if (state == TransactionStateKind.Confirm && (was == TransactionStateKind.Add || was == TransactionStateKind.Edit))
            {
                categories.TransactionState = was == TransactionStateKind.Add ? TransactionStateKind.New : TransactionStateKind.Find;
                categories.TransactionState = TransactionStateKind.Undo;
            }
            // Returning to DefaultTransactionState ends every path in the same browsing state,
            // whatever the pending change was.
            categories.TransactionState = categories.DefaultTransactionState;
        }

        // Writes the current category, as the manager holds it before it confirms, to the seed rows.
        void WriteBack(bool delete)
        {
            // A category added in the form is not yet in the seed table, so a row holding only its
            // Id is added, with the column defaults filling the rest until the copy below.
            DataRow row = seedCategories.Rows.Find(categories["Id"]) ?? seedCategories.Rows.Add(categories["Id"]);
            if (delete)
                seedCategories.Rows.Remove(row);
            else
                row.ItemArray = ((DataRowView)categories.Current).Row.ItemArray;
        }

        void Seed()
        {
            // Columns are Id, ParentId and Name; ParentId -1 marks Books and Music as roots.
            seedCategories.Rows.Add(1, -1, "Books");
            seedCategories.Rows.Add(2, -1, "Music");
            seedCategories.Rows.Add(3, 1, "Novels");
            seedCategories.Rows.Add(4, 1, "Cookery");
            seedCategories.Rows.Add(5, 2, "Jazz");
            // Columns are Id, CategoryId and Name; each product's CategoryId names one of the
            // categories above.
            seedProducts.Rows.Add(1, 1, "Atlas of the World");
            seedProducts.Rows.Add(2, 3, "War and Peace");
            seedProducts.Rows.Add(3, 3, "Emma");
            seedProducts.Rows.Add(4, 4, "Bread Basics");
            seedProducts.Rows.Add(5, 2, "Guitar Strings");
            seedProducts.Rows.Add(6, 5, "Kind of Blue");
        }
    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
