/*
 * Links a master and a detail binding manager by a relation kind. baBindingRelation holds the
 * managers, the detail's foreign-key field and the kind; Bind disposes any earlier strategy,
 * creates a lookup or master-detail strategy, binds both managers and raises Binded. The base
 * strategy's constructor fetches master data, subscribes to events on both managers and lets the
 * subclass prepare the detail; Dispose unsubscribes the same handlers. The lookup strategy keeps
 * the master positioned on the row named by the detail's foreign key and couples the transaction
 * states of the two managers in both directions.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Framework.Lib;
using Framework.baInterfaces;
using Framework.UI.baController;
using com=System.ComponentModel;

namespace Framework.UI.baWinControls.Designer
{
	/// <summary>
	/// MasterBindingManager, DetailBindingManager, DetailForeignKey and Relation must be set before
	/// Bind, because the strategy reads them in its constructor.
	/// </summary>
	public class baBindingRelation : com.Component, IBindingRelation, IBindable
	{
    /// <summary>
    /// The current strategy; each Bind replaces it.
    /// </summary>
    baGenericRelation oGenericRelation=null;
    IBindingManager oDetailBindingManager;
    /// <summary>
    /// Used as the column key of the detail manager's indexer when the lookup strategy reads the
    /// foreign-key value.
    /// </summary>
    object oDetailForeignKey=null;
    IBindingManager oMasterBindingManager;
    object oMasterPrimaryKey=null;
    RelationKind oRelation;
    
    public IBindingManager DetailBindingManager
    {
      get{return oDetailBindingManager;}
      set{oDetailBindingManager=value;}
    }
    public object DetailForeignKey
    {
      get{return oDetailForeignKey;}
      set{oDetailForeignKey=value;}
    }
    public IBindingManager MasterBindingManager
    {
      get{return oMasterBindingManager;}
      set{oMasterBindingManager=value;}
    }
    public object MasterPrimaryKey
    {
      get{return oMasterPrimaryKey;}
      set{oMasterPrimaryKey=value;}
    }
    public RelationKind Relation
    {
      get{return oRelation;}
      set{
        // RelationChanged fires only when the kind actually changes.
        if (oRelation!=value)
        {
          oRelation=value;
          OnRelationChanged(this, new EventArgs());
        }
      }
    }
    
    public event EventHandler RelationChanged;
    
    protected void OnRelationChanged(object sender, EventArgs e)
    {
      if (RelationChanged!=null) RelationChanged(sender,e);
    }
   
    public void Bind()
    {
      // Disposing the old strategy first removes its event handlers, so binding twice does not
      // leave two sets of handlers reacting to the same events.
      if (oGenericRelation!=null) oGenericRelation.Dispose();
      // Constructing the strategy already fetches data and subscribes to events, before the two
      // managers' own Bind calls below.
      switch(Relation)
      {
        case RelationKind.Lookup:
          oGenericRelation=new baLookupRelation(this);
          break;
          
        case RelationKind.MasterDetail:
          oGenericRelation=new baMasterDetailRelation(this);
          break;
      }
      ((IBindable)MasterBindingManager).Bind();
      ((IBindable)DetailBindingManager).Bind();
      // Raised last, after both managers are bound; the lookup strategy listens to it to move the
      // master to the detail's current key.
      OnBinded(this, new EventArgs());
    }
    
    public event EventHandler Binded;
    
    protected void OnBinded(object sender, EventArgs e)
    {
      if (Binded!=null) Binded(sender,e);
    }
    
    public baBindingRelation()
    {
    }
  }
 
  public abstract class baGenericRelation : IDisposable
  {
    protected baBindingRelation bindingRelation;

    public void FetchData(IBindingManager bManager)
    {
      if (bManager!=null)
      {
        // The data source is cleared before fetching, so rows from an earlier fetch do not remain.
        bManager.ClearDatasource();
        bManager.DoFetchData();
      }
    }
    
    /// <summary>
    /// Re-entrancy guard shared by both state handlers of one strategy: while a handler changes the
    /// other manager's state, any TransactionStateChange that raises back into a handler is
    /// ignored.
    /// </summary>
    protected bool StopTransactionChangeEvents=false;
    
    public baGenericRelation(baBindingRelation bindingRelation)
    {
      this.bindingRelation=bindingRelation;
      // Master setup runs before the detail hook. Both are virtual calls made from the base
      // constructor, so subclass overrides run before the subclass constructor body; subclass
      // field initializers have already run.
      BindMasterBindingManager();
      BindDetailBindingManager();
    }
    
    public void BindMasterBindingManager()
    {
	    if ((bindingRelation.MasterBindingManager!=null) && (bindingRelation.Relation==RelationKind.MasterDetail || bindingRelation.Relation==RelationKind.Lookup))  
      {
        FetchData(bindingRelation.MasterBindingManager);
        bindingRelation.MasterBindingManager.PositionChanged+=new EventHandler(MasterBindingManager_PositionChanged);
        bindingRelation.MasterBindingManager.TransactionStateChange+=new TransactionStateChangeEventHandler(MasterBindingManager_TransactionStateChange);
        bindingRelation.MasterBindingManager.TransactionStateChanged+=new TransactionStateChangeEventHandler(MasterBindingManager_TransactionStateChanged);

        // Detail events are hooked only inside the master branch, so without a master manager the
        // detail is not followed.
        if (bindingRelation.DetailBindingManager!=null)
        {
          bindingRelation.DetailBindingManager.PositionChanged+=new EventHandler(DetailBindingManager_PositionChanged);
          bindingRelation.DetailBindingManager.TransactionStateChange+=new TransactionStateChangeEventHandler(DetailBindingManager_TransactionStateChange);
        }
  		
        // Lets a subclass react to the master's initial position; the lookup strategy leaves it
        // empty.
        MasterRepositioned();
      }
    }
    
    protected virtual void MasterBindingManager_TransactionStateChanged(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
    }
    
    protected virtual void DetailBindingManager_PositionChanged(object sender, EventArgs e)
    {
    }
    
    protected virtual void MasterRepositioned()
    {
    }

    public virtual void BindDetailBindingManager()
    {
    }
    
    protected virtual void DetailBindingManager_TransactionStateChange(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
    }
    
    protected virtual void MasterBindingManager_PositionChanged(object sender, EventArgs e)
    {
    }
    
    protected virtual void MasterBindingManager_TransactionStateChange(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
    }
    
    public virtual void Dispose()
    {
      // Re-checks the relation's current properties. Removing with a new delegate works because
      // delegates compare equal by target and method.
      if ((bindingRelation.MasterBindingManager!=null) && (bindingRelation.Relation==RelationKind.MasterDetail || bindingRelation.Relation==RelationKind.Lookup))
      {
        bindingRelation.MasterBindingManager.PositionChanged-=new EventHandler(MasterBindingManager_PositionChanged);
        bindingRelation.MasterBindingManager.TransactionStateChange-=new TransactionStateChangeEventHandler(MasterBindingManager_TransactionStateChange);
        bindingRelation.MasterBindingManager.TransactionStateChanged-=new TransactionStateChangeEventHandler(MasterBindingManager_TransactionStateChanged);

        if (bindingRelation.DetailBindingManager!=null)
        {
          bindingRelation.DetailBindingManager.PositionChanged-=new EventHandler(DetailBindingManager_PositionChanged);
          bindingRelation.DetailBindingManager.TransactionStateChange-=new TransactionStateChangeEventHandler(DetailBindingManager_TransactionStateChange);
        }
  	  }
  	}
  }
  
  public class baLookupRelation : baGenericRelation
  {
    /// <summary>
    /// Master state saved when the master enters new or edit from a resting state; None means the
    /// detail has not been disabled by this strategy.
    /// </summary>
    private TransactionStateKind OldMasterState=TransactionStateKind.None;

    public baLookupRelation( baBindingRelation bindingRelation ):base(bindingRelation)
    {
        // Positioning waits for Binded so that both managers are bound before the master is
        // searched.
        bindingRelation.Binded+=new EventHandler(bindingRelation_Binded);
    }

    private void bindingRelation_Binded(object sender, System.EventArgs e)
    {
      DetailBindingManager_PositionChanged(this, new EventArgs());
    }

    public override void Dispose()
    {
      // The relation outlives this strategy, so the Binded handler is removed too.
      bindingRelation.Binded-=new EventHandler(bindingRelation_Binded);
      base.Dispose();
    }

    protected override void DetailBindingManager_PositionChanged(object sender, EventArgs e)
    {
      if ( (bindingRelation.MasterBindingManager!=null) &&
           (bindingRelation.DetailBindingManager!=null) )
      {
   		  // Moves the master to the row whose key equals the value in the detail's foreign-key
   		  // column.
   		  bindingRelation.MasterBindingManager.Find(bindingRelation.DetailBindingManager[bindingRelation.DetailForeignKey]);
      }
    }

    public override void BindDetailBindingManager()
    {
      if (bindingRelation.DetailBindingManager!=null)
      {
        //clear filter
        bindingRelation.DetailBindingManager.Filter="";
  			FetchData(bindingRelation.DetailBindingManager);
      }
    }

    protected override void MasterBindingManager_PositionChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Rewriting Will.TransactionState changes the state the master enters. Example: master goes
    /// Idle to New, so OldMasterState becomes Idle and the detail is disabled; later New to Idle
    /// re-enables the detail and resets OldMasterState to None.
    /// </summary>
    protected override void MasterBindingManager_TransactionStateChange(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
      if (!StopTransactionChangeEvents)
      {
	      StopTransactionChangeEvents=true;
        switch (Was.TransactionState)
        {
          case TransactionStateKind.New:
          case TransactionStateKind.NewTransactionState:
          case TransactionStateKind.EditTransactionState:
            switch (Will.TransactionState)
            {
              case TransactionStateKind.QueryTransactionState:
                // Leaving new or edit for query re-enables the detail; unless the detail is itself
                // in new or edit, the master is sent to Enabled instead.
                bindingRelation.DetailBindingManager.Enabled=true;
                switch (bindingRelation.DetailBindingManager.TransactionState)
                {
                  case TransactionStateKind.New:
                  case TransactionStateKind.NewTransactionState:
                  case TransactionStateKind.EditTransactionState:
                    break;
                    
                  default:
                    Will.TransactionState=TransactionStateKind.Enabled;
                    break;
                }
                OldMasterState=TransactionStateKind.None;
                break;
                
              case TransactionStateKind.InitializedTransactionState:
              case TransactionStateKind.Idle:
              case TransactionStateKind.Enabled:
                // Re-enables the detail only if this strategy disabled it.
                if (OldMasterState!=TransactionStateKind.None)
                {
                  bindingRelation.DetailBindingManager.Enabled=true;
                  OldMasterState=TransactionStateKind.None;
                }
                break;
                
              case TransactionStateKind.BeforeSaveTransactionState:
                break;
              default:
                break;
            }
            break;
          case TransactionStateKind.None:
          case TransactionStateKind.InitializedTransactionState:
          case TransactionStateKind.Idle:
          case TransactionStateKind.Enabled:
            switch (Will.TransactionState)
            {
              case TransactionStateKind.New:
              case TransactionStateKind.NewTransactionState:
              case TransactionStateKind.EditTransactionState:
                if (bindingRelation.DetailBindingManager!=null)
                {
                  // Only the first entry into new or edit records the prior state.
                  if (OldMasterState==TransactionStateKind.None)
                  {
                    OldMasterState=Was.TransactionState;
                    bindingRelation.DetailBindingManager.Enabled=false;
                  }
                }
                break;
              case TransactionStateKind.Idle:
                // An idle master becomes Enabled when it holds rows, otherwise None.
                if (!bindingRelation.MasterBindingManager.IsEmpty)
                  Will.TransactionState=TransactionStateKind.Enabled;
                else Will.TransactionState=TransactionStateKind.None;
                break;
              default:
                break;
            }
            break;
            
          default:
            break;
        }
        StopTransactionChangeEvents=false;
      }
    }

    /// <summary>
    /// Detail state changes drive the master's state: with rows, starting a new record sets the
    /// master Idle, editing sets it None, and returning to idle or query sets it Enabled when it
    /// has rows, otherwise None. With no rows, only the cases below change the master.
    /// </summary>
    protected override void DetailBindingManager_TransactionStateChange(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
    {
      if (!StopTransactionChangeEvents)
      {
	      StopTransactionChangeEvents=true;
        if (!bindingRelation.DetailBindingManager.IsEmpty)
        {
          switch (Was.TransactionState)
          {
            case TransactionStateKind.Idle:
            case TransactionStateKind.QueryTransactionState:
              switch (Will.TransactionState)
              {
                case TransactionStateKind.New:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.Idle;
                  break;
                case TransactionStateKind.NewTransactionState:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.Idle;
                  break;
                case TransactionStateKind.EditTransactionState:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.None;
                  break;
                case TransactionStateKind.Idle:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.Enabled;
                  break;

                default:
                  break;
              }
              break;
              
            default:
              switch (Will.TransactionState)
              {
                case TransactionStateKind.Idle:
                  if (!bindingRelation.MasterBindingManager.IsEmpty)
                  {
                    if (bindingRelation.MasterBindingManager.TransactionState!=TransactionStateKind.Enabled)
                    {
                      bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.Enabled;
                      // Re-syncs the master's position only when its state actually changed.
                      DetailBindingManager_PositionChanged(this,new EventArgs());
                    }
                  }
                  else bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.None;
                  break;
                case TransactionStateKind.QueryTransactionState:
                  if (!bindingRelation.MasterBindingManager.IsEmpty)
                  {
                    if (bindingRelation.MasterBindingManager.TransactionState!=TransactionStateKind.Enabled)
                    {
                      bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.Enabled;
                    }
                  }
                  else bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.None;
                  break;
                case TransactionStateKind.None:
                case TransactionStateKind.InitializedTransactionState:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.None;
                  break;
                default:
                  break;
              }
              break;
          }
        }
        else
        {
          // Empty detail: leaving New for query enables the master, and going to the initialized
          // state resets it to None.
          switch (Was.TransactionState)
          {
            case TransactionStateKind.New:
              switch (Will.TransactionState)
              {
                case TransactionStateKind.QueryTransactionState:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.Enabled;
                  break;
                case TransactionStateKind.InitializedTransactionState:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.None;
                  break;
                default:
                  break;
              }
              break;
            
            default:
              // From other states, None resets the master and New sets it Idle.
              switch (Will.TransactionState)
              {
                case TransactionStateKind.None:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.None;
                  break;
                case TransactionStateKind.New:
                  bindingRelation.MasterBindingManager.TransactionState=TransactionStateKind.Idle;
                  break;
                  
                default:
                  break;
              }
              break;
          }
        }
        StopTransactionChangeEvents=false;
      }
    }
  }
}
