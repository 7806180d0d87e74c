/*
 * Combo box that takes its items from an IBindingManager, shows TextField and returns ValueField.
 * When the manager's transaction state changes, the new state is forwarded to a
 * TransactionStateCtrl chosen by Behaviour, unless Behaviour is None. ListItems wraps Items once
 * the control has been created.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Framework.Lib;
using Framework.baInterfaces;
using Framework.UI.baController;

using System.Drawing;

namespace Framework.UI.baWinControls

{
  public class baComboBox : System.Windows.Forms.ComboBox, IComboBox, IState
  {
    IBindingManager oBindingManager;
    /// <summary>
    /// Null while Behaviour is None; state changes are then ignored.
    /// </summary>
    TransactionStateCtrl stateMachineCtrl=null;
    baWinListCollection listCollection=null;

    ComponentUsage oBehaviour=ComponentUsage.None;

    public baComboBox()
    {
    }

    ~baComboBox()
    {
      listCollection=null;
    }

    protected override void OnCreateControl()
    {
      try
      {
        // Created on first control creation; ListItems returns null before that.
        if (listCollection==null) listCollection=new baWinListCollection(this.Items);
        base.OnCreateControl();
      }
      catch(Exception err)
      {
        throw new baException(err, MethodInfo.GetCurrentMethod());
      }
    }
    
    public IBindingManager BindingManager
    {
      get
      {
        return oBindingManager;
      }
      set
      {
        try
        {
          // Detaching from the previous manager first stops its state changes from reaching this
          // control; removing with a new delegate works because delegates compare by target and
          // method.
          if (oBindingManager!=null) oBindingManager.TransactionStateChanged-=new TransactionStateChangeEventHandler(oBindingManager_TransactionStateChanged);
          oBindingManager=value;
          if (value!=null)
          {
            // Only a non-null manager is assigned as DataSource; assigning null leaves the earlier
            // DataSource in place.
            this.DataSource = value;
            oBindingManager.TransactionStateChanged+=new TransactionStateChangeEventHandler(oBindingManager_TransactionStateChanged);
          }
        }
        catch(Exception err)
        {
          throw new baException(err, MethodInfo.GetCurrentMethod());
        }
      }
    }

    private void oBindingManager_TransactionStateChanged(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
      try
      {
        // Only the target state is forwarded; Was is not used.
        if (stateMachineCtrl!=null) stateMachineCtrl.SetTransactionStateState(Will.TransactionState);
      }
      catch(Exception err)
      {
        throw new baException(err, MethodInfo.GetCurrentMethod());
      }
    }

    public ComponentUsage Behaviour
    {
      get{return oBehaviour;}
      set
      {
        try
        {
          // States reached before Behaviour is set are not replayed; the controller gets only
          // later changes.
          if (value==ComponentUsage.None) stateMachineCtrl=null;
          else stateMachineCtrl=TransactionStateCtrl.GetTransactionStateCtrl(this, value);
          oBehaviour=value;
        }
        catch(Exception err)
        {
          throw new baException(err, MethodInfo.GetCurrentMethod());
        }
      }
    }
		
    public string TextField
    {
      get
      {
        return this.DisplayMember;
      }
      set
      {
        this.DisplayMember = value;
      }
    }
    
    public string ValueField
    {
      get
      {
        return this.ValueMember;
      }
      set
      {
        this.ValueMember = value;
      }
    }

    public baListCollection ListItems
    {
      get
      {
        return listCollection;
      }
    }

    /// <summary>
    /// Explicit interface members forward to the inherited Control members.
    /// </summary>
    bool IComboBox.Focus()
    {
      return base.Focus();
    }
    bool IComboBox.Enabled
    {
      get
      {
        return this.Enabled;
      }
      set
      {
        this.Enabled=value;
      }
    }
    bool IState.Enabled
    {
      get
      {
        return this.Enabled;
      }
      set
      {
        this.Enabled=value;
      }
    }

    Point IComboBox.Location
    {
      get
      {
        return this.Location;
      }
      set
      {
        this.Location=value;
      }
    }
  }
}
