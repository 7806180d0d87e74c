/*
 * A tree view that mirrors a hierarchical table held by the framework's binding manager and stays
 * in step with its current record. Assigning BindingManager only subscribes to the manager's
 * Binded event. When that event fires, Bind2DataSource builds a DataProviderDatabase from the
 * three field names, fills the tree and subscribes to state and position changes. A position
 * change selects the matching node, and selecting a node moves the manager.
 * TransactionStateChanging edits the nodes before the manager's state changes. Enabled is hidden
 * with new and swaps BackColor between the enable and disable colours.
 */
namespace Framework.UI.baWinControls {
  using System;
  using System.Reflection;
  using System.Data;
  using System.Drawing;
  using System.Windows.Forms;

  using Framework.baInterfaces;
  using Framework.Lib;
  using Framework.UI.baController;

  public class baTreeView : TreeViewStrategy, ITreeView, IState {
    private baInterfaces.IBindingManager oBindingManager;
    private DataProviderDatabase _dataProvider = null;
    private TransactionStateKind oTransactionState = TransactionStateKind.Null;
    private ComponentUsage oBehaviour = ComponentUsage.None;
    private string textField, valueField, valueParentField;
    private TransactionStateCtrl stateMachineCtrl = null;
    private Color disableBackColor = Color.Empty;
    private Color enableBackColor = Color.Empty;

    /// <summary>
    /// Hides the base member, so a TreeViewStrategy reference reads the base version. Defaults to
    /// ButtonFace on first read and keeps it.
    /// </summary>
    new public Color DisableBackColor {
      get
      {
        if (disableBackColor == Color.Empty)
          disableBackColor = Color.FromKnownColor(KnownColor.ButtonFace);
        return disableBackColor;
      }
      set
      {
        disableBackColor = value;
      }
    }
    /// <summary>
    /// Defaults to BackColor as it is at the first read. That value is then kept, which matters
    /// because the Enabled setter itself writes BackColor, and reads this before it does.
    /// </summary>
    new public Color EnableBackColor
    {
      get
      {
        if (enableBackColor == Color.Empty)
          enableBackColor = BackColor;
        return enableBackColor;
      }
      set
      {
        enableBackColor = value;
      }
    }

    /// <summary>
    /// Hides Control.Enabled, so the recolouring runs only for calls through a baTreeView or IState
    /// reference, not a Control reference. BackColor is set before base.Enabled, so the new colour
    /// is already in place when EnabledChanged fires.
    /// </summary>
    new public bool Enabled
    {
      get
      {
        return base.Enabled;
      }
      set
      {
        Color enableColor = EnableBackColor;

        if (value)
        {
          if (enableColor != Color.Empty) this.BackColor = enableColor;
        }
        else
        {
          if (DisableBackColor != Color.Empty) this.BackColor = DisableBackColor;
        }
        base.Enabled = value;
      }
    }
    /// <summary>
    /// None drops the controller; any other value obtains one for this tree. oBehaviour is stored
    /// last, so a failed lookup keeps the old value.
    /// </summary>
    public ComponentUsage Behaviour {
      get {
        return oBehaviour;
      }
      set {
        try
        {
          if (value == ComponentUsage.None)
            stateMachineCtrl = null;
          else
            stateMachineCtrl = TransactionStateCtrl.GetTransactionStateCtrl(this, value);

          oBehaviour = value;
        }
        catch (Exception ex)
        {
            throw new baException(ex, MethodInfo.GetCurrentMethod());
        }
      }
    }
    /// <summary>
    /// The cast requires the selected node to be a TreeNodeDatabase. Find runs only when the node's
    /// Id differs from the record's key, which breaks the loop from PositionChanged through
    /// SetNodePosition back to here. Example: node 7 selected while the record key is 7 moves
    /// nothing. While TransactionState removes a node it nulls oBindingManager, so this method
    /// skips the manager then.
    /// </summary>
    protected override void OnAfterSelect(TreeViewEventArgs e) {
      int nodePosition = ((TreeNodeDatabase)SelectedNode).Id, editPosition;

      if (oBindingManager != null) {
        editPosition = Convert.ToInt32(oBindingManager[this.valueField]);

        if (nodePosition != editPosition)
          oBindingManager.Find(nodePosition);
      }

      base.OnAfterSelect(e);
    }
    /// <summary>
    /// Runs once per binding, because _dataProvider stays set until BindingManager is reassigned.
    /// All three field names must be non-empty, and the manager's DataSource must be a DataTable or
    /// the cast throws.
    /// </summary>
    private void Bind2DataSource(baInterfaces.IBindingManager value) {
      try {
        if (value != null &&
            _dataProvider == null &&
            StringLib<object>.EmptyString2Null(ValueField) != null &&
            StringLib<object>.EmptyString2Null(ValueParentField) != null &&
            StringLib<object>.EmptyString2Null(TextField) != null) {

          _dataProvider = new DataProviderDatabase(ValueField, ValueParentField, TextField);
          _dataProvider.DataTable = (DataTable)value.DataSource;
          DataSource = _dataProvider;
          Fill();
          // The handlers are attached after Fill, and the last call selects the node of the record
          // that is current at binding time.
          value.TransactionStateChanging += new TransactionStateChangeEventHandler(value_TransactionStateChanging);
          value.TransactionStateChanged += new TransactionStateChangeEventHandler(value_TransactionStateChanged);
          value.PositionChanged += new EventHandler(oBindingManager_PositionChanged);
          SetNodePosition(oBindingManager[this.valueField]);
        }
      }
      catch (Exception ex) {
          throw new baException(ex, MethodInfo.GetCurrentMethod());
      }
    }

    /// <summary>
    /// Raised before the manager changes state, so the TransactionState setter still finds the
    /// state being left in BindingManager.TransactionState.
    /// </summary>
    void value_TransactionStateChanging(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
      if (BindingManager != null)
        TransactionState = Will.TransactionState;
    }

    void value_TransactionStateChanged(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
        try
        {
            if (stateMachineCtrl != null)
                stateMachineCtrl.SetTransactionStateState(Will.TransactionState);
        }
        catch (Exception ex)
        {
            throw new baException(ex, MethodInfo.GetCurrentMethod());
        }
    }

    /// <summary>
    /// Follows the manager's current record by selecting its node, which in turn raises
    /// OnAfterSelect.
    /// </summary>
    void oBindingManager_PositionChanged(object sender, EventArgs e)
    {
        SetNodePosition(oBindingManager[this.valueField]);
    }

    /// <summary>
    /// Leaves the selection unchanged when no node has the key. A non-numeric key makes
    /// Convert.ToInt32 throw, and the error surfaces as baControllerException.
    /// </summary>
    void SetNodePosition(object key)
    {
      try
      {
        if (_dataProvider != null && oBindingManager != null)
        {
          TreeNodeDatabase value = _dataProvider.FindNodeById(Nodes, Convert.ToInt32(key));

          if (value != null)
            SelectedNode = value;
        }
      }
      catch (Exception ex)
      {
        throw new baControllerException(ex, MethodInfo.GetCurrentMethod());
      }
    }

    /// <summary>
    /// Clearing _dataProvider lets the next Binded event rebuild the tree. The handlers on the
    /// previous manager are removed first. The manager must implement IBindable or the cast throws.
    /// </summary>
    public baInterfaces.IBindingManager BindingManager {
      get {
        return oBindingManager;
      }
      set {
        try {
          if (oBindingManager != null) {
            ((baInterfaces.IBindable)oBindingManager).Binded -= new EventHandler(baTreeView_Binded);
            oBindingManager.TransactionStateChanging -= new TransactionStateChangeEventHandler(value_TransactionStateChanging);
            oBindingManager.TransactionStateChanged -= new TransactionStateChangeEventHandler(value_TransactionStateChanged);
            oBindingManager.PositionChanged -= new EventHandler(oBindingManager_PositionChanged);
          }
          _dataProvider = null;
          oBindingManager = value;

          if (value != null) {
            ((baInterfaces.IBindable)oBindingManager).Binded +=
                                        new EventHandler(baTreeView_Binded);
          }
        }
        catch (Exception ex) {
            throw new baException(ex, MethodInfo.GetCurrentMethod());
        }
      }
    }

    void baTreeView_Binded(object sender, EventArgs e) {
      Bind2DataSource(this.BindingManager);
    }

    /// <summary>
    /// Applies the incoming state using the state being left. Del removes the selected node at
    /// once. Undo or Save leaving New adds the record as a node. Undo leaving Edit removes the
    /// selected node. Undo or Save leaving Find refreshes the selected node's label.
    /// </summary>
    public TransactionStateKind TransactionState {
      get {
        return oTransactionState;
      }
      set {
        try {

          if (BindingManager != null) {
            switch (value) {
              case TransactionStateKind.Del :
                if (SelectedNode != null)
                  SelectedNode.Remove();
                break;
              case TransactionStateKind.Undo :
              case TransactionStateKind.Save :
                switch (BindingManager.TransactionState) {
                  case TransactionStateKind.New :
                    if (oBindingManager[this.valueParentField] != null) {
                      TreeNodeDatabase newNode;
                      newNode = new TreeNodeDatabase(new DataBaseNodeInfo(oBindingManager[this.textField].ToString(),
                                                                          int.Parse(oBindingManager[this.valueField].ToString()),
                                                                          int.Parse(oBindingManager[this.valueParentField].ToString())));

                      // With nothing selected the node becomes a root; otherwise it becomes a
                      // child of the selected node.
                      if (SelectedNode == null)
                        Nodes.Add(newNode);
                      else
                        SelectedNode.Nodes.Add(newNode);

                      // When Find returns a negative result for the parent key, TopNode is
                      // selected instead.
                      if (oBindingManager.Find(Convert.ToInt32(oBindingManager[this.valueParentField])) < 0)
                        SelectedNode = TopNode;
                    }
                    break;
                  case TransactionStateKind.Edit :
                    if (oBindingManager != null && SelectedNode != null && value != TransactionStateKind.Save) {
                      baInterfaces.IBindingManager holdBindingManager;
                      TreeNode holdPrevNode;

                      // oBindingManager is nulled so that the selection change caused by removing
                      // the node cannot call Find from OnAfterSelect. The finally block restores
                      // it even if the removal throws.
                      holdBindingManager = this.oBindingManager;
                      this.oBindingManager = null;

                      try {
                        holdPrevNode = SelectedNode.PrevNode;
                        SelectedNode.Remove();

                        if (holdPrevNode != null)
                          SelectedNode = holdPrevNode;
                      }
                      finally {
                        this.oBindingManager = holdBindingManager;
                      }
                    }
                    break;
                  case TransactionStateKind.Find :
                    if (SelectedNode != null) {
                      // TreeNode.BeginEdit throws unless LabelEdit is true, so LabelEdit is
                      // switched on only for this refresh.
                      SelectedNode.TreeView.LabelEdit = true;
                      SelectedNode.BeginEdit();
                      SelectedNode.Text = oBindingManager[this.textField].ToString();
                      SelectedNode.EndEdit(false);
                      SelectedNode.EnsureVisible();
                      SelectedNode.TreeView.LabelEdit = false;
                    }
                    break;
                }
                break;
            }
          }

          // Stored even when there is no manager, so the getter always reports the last state
          // assigned.
          oTransactionState = value;
        }
        catch (Exception ex) {
            throw new baException(ex, MethodInfo.GetCurrentMethod());
        }
      }
    }
    public string TextField {
      get {
        return textField;
      }
      set {
        textField = value;
      }
    }
    public string ValueParentField {
      get {
        return valueParentField;
      }
      set {
        valueParentField = value;
      }
    }
    public string ValueField {
      get {
        return valueField;
      }
      set {
        valueField = value;
      }
    }

    /// <summary>
    /// Counts every node at every depth. Example: root A with children B and C, where B has child
    /// D, gives 1 + ((1 + 1) + 1) = 4.
    /// </summary>
    private int TotalNodes(TreeNodeCollection ParentNodes)
    {
      int counter = 0;

      foreach (TreeNode node in ParentNodes)
      {
        counter++;
        counter += TotalNodes(node.Nodes);
      }

      return counter;
    }

    public int Count
    {
      get { return TotalNodes(Nodes); }
    }

    #region ITreeView Members

    /// <summary>
    /// Explicit interface members forward to the inherited Control members.
    /// </summary>
    Boolean ITreeView.Focus() { return Focus(); }
    Point ITreeView.Location { get { return Location; } set { Location = value; } }

    #endregion
  }
}
