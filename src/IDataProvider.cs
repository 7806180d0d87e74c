/*
 * Contract a tree view strategy uses to load root nodes, load child nodes in answer to a
 * cancelable tree view event, fill a node's context menu and find a database node by id.
 */
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using Framework.Lib;

namespace Framework.UI.baWinControls
{
    interface IDataProvider
    {
        void RequestRootNodes(TreeViewStrategy treeView);
        void RequestNodes(TreeViewStrategy treeView, TreeNodeBase node, TreeViewCancelEventArgs e);

        void QueryContextMenuItems(ContextMenu contextMenu, TreeNodeBase node);
        TreeNodeDatabase FindNodeById(TreeNodeCollection col, int id);
    }
}
