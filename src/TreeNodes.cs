/*
 * Provides tree nodes that load their children on demand. A node whose children are not read yet
 * holds one placeholder child with a marker text, which the checks here recognise and remove.
 * TreeNodeDatabase adds an id and a parent id, kept in a DataBaseNodeInfo alongside its text.
 */
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Framework.Lib;

namespace Framework.UI.baWinControls
{
	public class TreeNodeBase: TreeNode
  {
    public TreeNodeBase(string text):base(text)
    {
    }
    public virtual bool HasDummyNode
    {
      get{
          return (Nodes.Count>0 && Nodes[0].Text=="@@Dummy@@");
        }
    }
    public virtual void  AddDummyNode()
    {
      Nodes.Add(new TreeNodeBase("@@Dummy@@"));
    }
    public virtual void RemoveDummyNode()
    {
      // The placeholder is removed only when it is the node's sole child.
      if ((Nodes.Count==1 && Nodes[0].Text=="@@Dummy@@"))
        {
          Nodes[0].Remove();
        }
      }
  }
    public class TreeNodeDatabase: TreeNodeBase 
  {
    private DataBaseNodeInfo _dbInfo;
    internal TreeNodeDatabase(string text):base(text)
    {
      _dbInfo=new DataBaseNodeInfo(text, -2, -1);
    }
    public TreeNodeDatabase(DataBaseNodeInfo dbInfo):base(dbInfo.Text)
    {
      _dbInfo=dbInfo;
    }
    public TreeNodeDatabase(string text, int id, int parent_id):base(text)
    {
      _dbInfo=new DataBaseNodeInfo(text,id,parent_id);
    }
    public int Id
    {
      get{return _dbInfo.Id;}
    }
    public int Parent_Id
    {
      get{return _dbInfo.parent_id;}
    }
    /// <summary>
    /// This Text hides TreeNode.Text instead of overriding it, so only assignments through a
    /// TreeNodeDatabase reference update the stored info.
    /// </summary>
    public string Text{
      get{return base.Text;}
      set{base.Text=_dbInfo.Text=value;}
    }
  }
    
  public struct DataBaseNodeInfo
  {
    public string Text;
    public readonly int Id;
    public readonly int parent_id;
    public DataBaseNodeInfo(string text, int id, int parent_id)
    {
      Text=text;
      Id=id;
      this.parent_id=parent_id;
    }
  }
}
