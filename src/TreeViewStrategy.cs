using System;
using System.Windows.Forms;

namespace Framework.UI.baWinControls
{
    /// <summary>
    /// A tree that gets its nodes from an IDataProvider: the roots when it is filled, the children
    /// of a node when that node is first expanded, and the items of a node's context menu.
    /// </summary>
    public class TreeViewStrategy : TreeView
    {
        private IDataProvider dataSource;

        internal IDataProvider DataSource
        {
            get
            {
                return this.dataSource;
            }
            set
            {
                this.dataSource = value;
            }
        }

        public void Fill()
        {
            Nodes.Clear();
            this.dataSource.RequestRootNodes(this);
        }

        /// <summary>
        /// A node that stands for children not loaded yet holds one dummy child, replaced here by
        /// the provider's nodes.
        /// </summary>
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            TreeNodeBase node = e.Node as TreeNodeBase;

            if (this.dataSource != null && node != null && node.HasDummyNode)
            {
                node.RemoveDummyNode();
                this.dataSource.RequestNodes(this, node, e);
            }
            base.OnBeforeExpand(e);
        }

        /// <summary>
        /// A right click selects the node under the mouse and gives the tree the context menu
        /// that its provider fills for that node; elsewhere the tree has no context menu.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && this.dataSource != null)
            {
                TreeNodeBase node = GetNodeAt(e.X, e.Y) as TreeNodeBase;

                ContextMenu = null;
                if (node != null)
                {
                    SelectedNode = node;
                    ContextMenu = new ContextMenu();
                    this.dataSource.QueryContextMenuItems(ContextMenu, node);
                }
            }
            base.OnMouseDown(e);
        }

        public abstract class AbstractStrategyImageList
        {
            public abstract ImageList GetImageList();
        }
    }
}
