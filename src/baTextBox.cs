/*
 * Text box whose Text property is data-bound to the TextField column of an IBindingManager. The
 * binding is made as soon as both TextField and BindingManager are set, in either order, and is
 * removed when the manager is replaced. The manager's transaction-state changes go to a
 * TransactionStateCtrl chosen by Behaviour, unless it is None.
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
	public class baTextBox : System.Windows.Forms.TextBox, ITextBox, IState
	{
    IBindingManager oBindingManager;
    string         sTextField;
    private TransactionStateCtrl stateMachineCtrl=null;
    
    ComponentUsage oBehaviour=ComponentUsage.None;

    public baTextBox()
    {
    }
    ~baTextBox(){}	

    private void Bind2DataSource(IBindingManager value)
    {
      // Adds the binding only if Text is not bound yet, so changing TextField after binding keeps
      // the binding to the earlier field.
      if ((sTextField!=null) && (value!=null) && (this.DataBindings["Text"]==null)) this.DataBindings.Add("Text", value, sTextField);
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
          if (oBindingManager!=null)
          {
            oBindingManager.TransactionStateChanged-=new TransactionStateChangeEventHandler(oBindingManager_TransactionStateChanged);
            // Removes the Text binding only when it belongs to the old manager, leaving bindings
            // to other sources in place.
            if ((this.DataBindings["Text"]!=null) && (this.DataBindings["Text"].DataSource==oBindingManager)) this.DataBindings.Remove(this.DataBindings["Text"]);
          }
          oBindingManager=value;
          // Example: TextField "Name" set first, then BindingManager m, so the binding is added
          // here; in the reverse order it is added by the TextField setter.
          Bind2DataSource(value);
          if (oBindingManager!=null)
            oBindingManager.TransactionStateChanged+=new TransactionStateChangeEventHandler(oBindingManager_TransactionStateChanged);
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
        // A null controller, when Behaviour is None, leaves the control's state unchanged.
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
          // A new controller comes from TransactionStateCtrl for each non-None value; earlier
          // state changes are not replayed.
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
        return sTextField;
      }
      set
      {
        try
        {
          sTextField=value;
          // Binds at once if a manager is already set; without one, the BindingManager setter
          // binds later.
          Bind2DataSource(oBindingManager);
        }
        catch(Exception err)
        {
          throw new baException(err, MethodInfo.GetCurrentMethod());
        }
      }
    }

    /// <summary>
    /// Explicit interface members forward to the inherited Control members.
    /// </summary>
    bool ITextBox.Focus()
    {
      return base.Focus();
    }
    bool ITextBox.Enabled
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

    string ITextBox.Name
    {
      get
      {
        return this.Name;
      }
      set
      {
        this.Name=value;
      }
    }
    
    Point ITextBox.Location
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
    Size ITextBox.Size
    {
      get
      {
        return this.Size;
      }
      set
      {
        this.Size=value;
      }
    }
    int ITextBox.TabIndex
    {
      get
      {
        return this.TabIndex;
      }
      set
      {
        this.TabIndex=value;
      }
    }
  }
}
