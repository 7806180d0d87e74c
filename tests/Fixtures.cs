/*
 * Builds the data and controls the tests share: typed tables, managers whose FetchData fills those
 * tables, a tree and a relation preset to their columns, and a form that shows controls. Each
 * table puts itself into a new DataSet of its own. Tests in this assembly run one at a time.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Framework.baInterfaces;
using Framework.UI.baWinControls;
using Framework.UI.baWinControls.Designer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Framework.UI.baWinControls.Tests
{
    /// <summary>A typed table of categories: Id (key), ParentId (-1 for a root), Name.</summary>
    public class CategoryTable : DataTable
    {
        public CategoryTable() : base("Category")
        {
            DataColumn id = Columns.Add("Id", typeof(int));
            id.AutoIncrement = true;
            // New rows get Ids from 100 on, clear of the fetched 1 to 4.
            id.AutoIncrementSeed = 100;
            // Unlike the example's table, ParentId has no default, so a test that adds a category
            // sets it by hand.
            Columns.Add("ParentId", typeof(int));
            Columns.Add("Name", typeof(string));
            PrimaryKey = new[] { id };
            new DataSet().Tables.Add(this);
        }
    }

    /// <summary>A typed table of products: Id (key), CategoryId, Name.</summary>
    public class ProductTable : DataTable
    {
        public ProductTable() : base("Product")
        {
            // Product Ids are not generated; every row supplies its own.
            PrimaryKey = new[] { Columns.Add("Id", typeof(int)) };
            Columns.Add("CategoryId", typeof(int));
            Columns.Add("Name", typeof(string));
            new DataSet().Tables.Add(this);
        }
    }

    static class Fixtures
    {
        /// <summary>Books (1) with Novels (3) with Crime (4), and Music (2).</summary>
        public static baBindingManager Categories()
        {
            CategoryTable table = new CategoryTable();
            baBindingManager manager = new baBindingManager();
            manager.DataSource = table;
            // Each fetch adds the four categories in key order, so positions 0 to 3 hold Ids 1 to
            // 4.
            manager.FetchData += (sender, e) =>
            {
                table.Rows.Add(1, -1, "Books");
                table.Rows.Add(2, -1, "Music");
                table.Rows.Add(3, 1, "Novels");
                table.Rows.Add(4, 3, "Crime");
            };
            return manager;
        }

        /// <summary>
        /// Fetched leaves the manager on Books at position 0.
        /// </summary>
        public static baBindingManager Fetched()
        {
            baBindingManager manager = Categories();
            manager.DoFetchData();
            return manager;
        }

        /// <summary>Products of categories 1 and 2; a fetch takes the rows that fit the manager's Filter.</summary>
        public static baBindingManager Products()
        {
            ProductTable table = new ProductTable();
            baBindingManager manager = new baBindingManager();
            manager.DataSource = table;
            manager.FetchData += (sender, e) =>
            {
                // The seed is rebuilt on each fetch, and only the rows matching the current Filter
                // are copied; for example, CategoryId = 1 brings in Atlas and Bible.
                ProductTable seed = new ProductTable();
                seed.Rows.Add(10, 1, "Atlas");
                seed.Rows.Add(11, 1, "Bible");
                seed.Rows.Add(20, 2, "Flute");
                foreach (DataRow row in seed.Select(manager.Filter))
                    table.ImportRow(row);
            };
            return manager;
        }

        public static T Tree<T>(baBindingManager manager, string valueField) where T : baTreeView, new()
        {
            // The type parameter lets a test build a tree subclass through the same setup.
            T tree = new T();
            tree.BindingManager = manager;
            tree.ValueField = valueField;
            tree.ValueParentField = "ParentId";
            tree.TextField = "Name";
            return tree;
        }

        public static baBindingRelation Relation(RelationKind kind, baBindingManager categories, baBindingManager products)
        {
            baBindingRelation relation = new baBindingRelation();
            relation.MasterBindingManager = categories;
            relation.DetailBindingManager = products;
            relation.MasterPrimaryKey = "Id";
            relation.DetailForeignKey = "CategoryId";
            relation.Relation = kind;
            return relation;
        }

        public static Form Show(params Control[] controls)
        {
            // The caller disposes the returned form, usually through using.
            Form form = new Form();
            form.Controls.AddRange(controls);
            form.Show();
            return form;
        }
    }
}
