/*
 * Builds a Windows Forms tree lazily from a DataTable in which each row names its parent through a
 * parent-id column. Root requests add the rows whose parent id is -1, and each node request adds
 * that node's direct children. A child with children of its own gets a placeholder node so it can
 * be expanded. FindNodeById walks up the parent chain, loading placeholder-only ancestors first,
 * so a node can be found before its branch was opened.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Framework.Lib;

namespace Framework.UI.baWinControls{
  internal class DataProviderDatabase : IDataProvider
  {
    /// <summary>
    /// Must be assigned through DataTable before any request, since Fill and GetParentId call
    /// Select on it.
    /// </summary>
    DataTable _table=null;

    private string id_Field;
    private string parent_id_Field;
    private string node_text_Field;

    private DataProviderDatabase()
    {
    }
    /// <summary>
    /// The three column names are joined into DataTable.Select filter expressions such as "parent =
    /// 5".
    /// </summary>
    public DataProviderDatabase(string id_Field, string parent_id_Field, string node_text_Field) 
    {
      this.id_Field=id_Field;
      this.parent_id_Field=parent_id_Field;
      this.node_text_Field=node_text_Field;
    }
    public DataTable DataTable
    {
      get{return _table;}
      set{_table=value;}
    }
    public void RequestNodes(TreeViewStrategy treeView, TreeNodeBase node, System.Windows.Forms.TreeViewCancelEventArgs e)
    {
      System.Diagnostics.Debug.Assert(node is TreeNodeDatabase);
      Fill(node.Nodes, ((TreeNodeDatabase)node).Id);
    }
    public void RequestRootNodes(TreeViewStrategy treeView)
    {
      System.Diagnostics.Debug.Assert(DataTable!=null);
      // -1 is the parent id that marks root rows.
      Fill(treeView.Nodes, -1);
    }
    public void QueryContextMenuItems(System.Windows.Forms.ContextMenu contextMenu,TreeNodeBase node)
    {
      contextMenu.MenuItems.Add("&Open " + node.Text);
      contextMenu.MenuItems.Add("&Edit " + node.Text);
      contextMenu.MenuItems.Add("&Delete " + node.Text);
    }
    private int GetParentId(int RowID)
    {
      // Returns -1 both when no row has this id and when its parent column is DBNull.
      DataRow[] rows=_table.Select(id_Field + " = " + RowID);
      if (rows.Length>0)
      {
        DataRow row=rows[0];
        if (row[parent_id_Field]==System.DBNull.Value) return -1;
        return Convert.ToInt32(row[parent_id_Field]);
      }
      return -1;
    }
    private TreeNodeDatabase IsInTreeNodeCollection(TreeNodeCollection col, int id)
    {
      // The foreach casts every node to TreeNodeDatabase, so a node of another type in the
      // collection throws InvalidCastException.
      foreach(TreeNodeDatabase tn in col) if (object.Equals(tn.Id,id)) return tn;
      return null;
    }
    public TreeNodeDatabase FindNodeById(TreeNodeCollection col, int id)
    {
      // Example: id 7 has parent 3, which has root parent 1; the recursion finds 1 in col, fills
      // it, returns 3 from 1's children, fills 3, then returns 7.
      TreeNodeDatabase tn=IsInTreeNodeCollection(col, id);
      if (tn!=null) return tn;

      int parent_id=GetParentId(id);
      // Parent ids of 0 or below end the upward search with null.
      if (parent_id>0)
      {
        TreeNodeDatabase parent = FindNodeById(col, parent_id);
        if (parent!=null)
        {
          if (parent.HasDummyNode)
          {
            // The placeholder goes first so that only real child rows remain after Fill.
            parent.RemoveDummyNode();
            Fill(parent.Nodes, parent.Id);
          }
          return IsInTreeNodeCollection(parent.Nodes, id);
        }
        return null;
      }
      else
      {
        return null;
      }
    }
    public TreeNodeDatabase FindNodeInTreeById(TreeNodeCollection col, int id)
    {
      // Searches only nodes already created, depth-first; the first node's type decides whether a
      // level is searched.
      if (col.Count>0 && col[0].GetType()==typeof(TreeNodeDatabase))      
      {
        foreach (TreeNodeDatabase tn in col)
        {
          if (object.Equals(tn.Id,id)) return tn;
          TreeNodeDatabase tnReturn=FindNodeInTreeById(tn.Nodes,id);
          if (tnReturn!=null) return tnReturn;
        }
      }
      return null;
    }
    private void Fill(TreeNodeCollection col, int parent_id)
    {
      DataRow[] rows=_table.Select(parent_id_Field + " = " + parent_id);
      for (int i=0;i<rows.Length;i++)
      {
        DataRow row=rows[i];
        TreeNodeDatabase tn=new TreeNodeDatabase((string)row[node_text_Field], Convert.ToInt32(row[id_Field]),Convert.ToInt32(row[parent_id_Field]));
        if (tn!=null) {
          col.Add(tn);
          // A second Select per row only checks for children, which are loaded later.
          if (_table.Select(parent_id_Field + " = " + tn.Id).Length>0) {
            tn.AddDummyNode();
          }
        }
      }
    }
  }
}
