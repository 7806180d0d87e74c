/*
 * Wraps a BindingSource around one DataTable and runs a record-editing state machine over it.
 * Assigning the shadowing DataSource binds the table's DataSet and table name, and the
 * TransactionState setter does most of the work. It snapshots the current row into the Original
 * dictionary, adds, cancels, commits or removes rows, moves back to the position kept in
 * oldPosition, and raises the TransactionStateChange, TransactionStateChanging (with the
 * Add/Edit/Delete confirmation events) and TransactionStateChanged events in that order when a
 * data source is set. StopRepositioning and StartRepositioning are paired around row operations so
 * that handlers of this class's PositionChanged event do not run midway. Bind applies
 * DefaultTransactionState as the first transition, and Enabled reports a transition to None and
 * back without changing the stored state.
 */
namespace Framework.UI.baWinControls
{
    using System;
    using System.Reflection;
    using System.ComponentModel;
    using System.Collections;
    using System.Windows.Forms;
    using System.Data;
    using Framework.Lib;
    using Framework.baInterfaces;


    /// <summary>
    /// This class provides positional control over filtered <see cref="System.Windows.Forms.BindingSource"/>
    /// sources. 
    /// Improvements:
    /// 1) Method Find() implemented, which doesn't throws "Find method opearation is only supported for IBindingList".
    /// 2) Transactions: confirming (EndEdit(), RemoveCurrent()) or cancelling (CancelEdit() and restoring
    /// the saved row values) depending on the requested TransactionState.
    /// 3) Keeps the Original values of the current row, to be compared to the Current values.
    /// </summary>
    public class baBindingManager : BindingSource, Framework.baInterfaces.IBindingManager, 
                                                Framework.baInterfaces.ITransactionState, 
                                                Framework.baInterfaces.IBindable
    {
        private string sTableName;
        /// <summary>
        /// Filter reads and writes only this field; it is never handed to the base BindingSource.
        /// </summary>
        private string sFilter;
        private bool bEnabled;


        /// <summary>
        /// Hides BindingSource.PositionChanged, so StopRepositioning can detach these handlers by
        /// nulling the field; handlers attached through the base event are not affected.
        /// </summary>
        public  event EventHandler PositionChanged;
        /// <summary>
        /// Runs this class's handlers first and then the base raise, so while repositioning is
        /// stopped only the base event still fires.
        /// </summary>
        protected override void OnPositionChanged(EventArgs e)
        {
            if (this.PositionChanged != null)
            {
                this.PositionChanged(this, e);
            }
            base.OnPositionChanged(e);
        }


        public  event TransactionStateChangeEventHandler TransactionStateChange;
        /// <summary>
        /// Raised once per TransactionState assignment, before any row work and only when a data
        /// source is set; a handler exception comes back wrapped in baException with this method.
        /// </summary>
        protected void OnTransactionStateChange(object sender, 
            TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
        {
            try
            {
                if (this.TransactionStateChange != null) this.TransactionStateChange(sender, Was, Will);
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        public  event TransactionStateChangeEventHandler TransactionStateChanging;
        /// <summary>
        /// Confirmation events fire first when Will is Confirm and Was is Add, Edit or Delete;
        /// TransactionStateChanging then fires only if the two states differ. Example: Was Edit,
        /// Will Confirm raises EditConfirmed and then TransactionStateChanging; Was Confirm, Will
        /// Confirm raises neither.
        /// </summary>
        protected void OnTransactionStateChanging(object sender, 
            TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
        {
            try
            {
                if (
                    Will.TransactionState  == TransactionStateKind.Confirm &&
                    Was.TransactionState   == TransactionStateKind.Add) 
                    this.OnAddConfirmed(sender, new BindingManagerArgs(this));
                if (
                    Will.TransactionState  == TransactionStateKind.Confirm &&
                    Was.TransactionState   == TransactionStateKind.Edit) 
                    this.OnEditConfirmed(sender, new BindingManagerArgs(this));
                if (
                    Will.TransactionState  == TransactionStateKind.Confirm && 
                    Was.TransactionState   == TransactionStateKind.Delete)
                    this.OnDeleteConfirmed(sender, new BindingManagerArgs(this));
                if (TransactionStateChanging != null && Was.TransactionState != Will.TransactionState)
                    TransactionStateChanging(sender, Was, Will);
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        public  event TransactionStateChangeEventHandler TransactionStateChanged;
        /// <summary>
        /// Raised after the row work with Will, which the setter may have rewritten to Browse, and
        /// before the stored state is updated, so handlers reading TransactionState still see the
        /// state being left.
        /// </summary>
        protected void OnTransactionStateChanged(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
        {
            try
            {
                if (this.TransactionStateChanged != null) this.TransactionStateChanged(sender, Was, Will);
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        public event TransactionStateConfirmedEventHandler AddConfirmed;
        /// <summary>
        /// Within this class it is reached only through OnTransactionStateChanging, which the
        /// Confirm branch calls before EndEdit or RemoveCurrent, so handlers see the row before the
        /// commit.
        /// </summary>
        protected void OnAddConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                if (this.AddConfirmed != null) this.AddConfirmed(sender, e);
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        public event TransactionStateConfirmedEventHandler DeleteConfirmed;
        protected void OnDeleteConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                if (this.DeleteConfirmed != null) this.DeleteConfirmed(sender, e);
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        public event TransactionStateConfirmedEventHandler EditConfirmed;
        protected void OnEditConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                if (this.EditConfirmed != null) this.EditConfirmed(sender, e);
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        #region DataSource, indexer and Find
        /// <summary>
        /// Holds the DataTable passed to DataSource, while base.DataSource holds its DataSet; the
        /// table-based members cast this field, so they fail with a wrapped exception when no table
        /// is set.
        /// </summary>
        private object oDataSource = null;
        [AttributeProvider(typeof(DataTable))]
        new public object DataSource
        {
            get
            {
                return this.oDataSource;
            }
            set
            {
                try
                {
                    // Null or a non-DataTable only clears the stored table; base.DataSource and
                    // DataMember keep their earlier binding.
                    if (value == null)
                        this.oDataSource = null;
                    else
				    if (value is DataTable)
                    {
                        // base.DataSource is set before DataMember, so the table name is resolved
                        // against the new DataSet.
                        base.DataSource = ((DataTable)value).DataSet;
                        this.DataMember = ((DataTable)value).TableName;
                        // TableName is filled only while still null, so a name set earlier
                        // survives rebinding.
                        if (this.TableName == null)
                            this.TableName = ((DataTable)value).TableName;
                        this.oDataSource = value;
                    }
                    else
                        this.oDataSource = null;
                }
                catch (Exception ex)
                {
                    throw new baException(ex, MethodInfo.GetCurrentMethod());
                }
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()] 
        new public object this[object columnName]
        {
            get
            {
                try
                {
                    object oRet;
                    // Returns null without touching the row when binding is suspended, nothing is
                    // current, or no column is given; otherwise Current is cast to DataRowView.
                    if (this.IsBindingSuspended || (this.Current == null) || (columnName == null))
                        oRet = null;
                    else
                    {
                        // Compares the runtime type name, so only a System.String selects lookup
                        // by name; anything else is unboxed as an int index, and a boxed long or
                        // short fails the cast and surfaces as baException.
                        if (columnName.GetType().Name.ToLower() == "string")
                            oRet = ((DataRowView)this.Current)[(string)columnName];
                        else
                            oRet = ((DataRowView)this.Current)[(int)columnName]; // int equal index;
                    }
                    // Both the null result and a found value pass through
                    // StringLib<object>.GetStringNull, so callers receive its result rather than
                    // the raw cell.
                    return StringLib<object>.GetStringNull(oRet);
                }
                catch (Exception ex)
                {
                    throw new baException(ex, MethodInfo.GetCurrentMethod());
                }
            }
            set
            {
                try
                {
                    // Unlike the getter there is no guard: a null key or a missing current row
                    // throws and is wrapped in baException.
                    if (columnName.GetType().Name.ToLower() == "string")
                        ((DataRowView)this.Current)[(string)columnName] = value;
                    else
                        ((DataRowView)this.Current)[(int)columnName] = value;
                }
                catch (Exception ex)
                {
                    throw new baException(ex, MethodInfo.GetCurrentMethod());
                }
            }
        }

        
        /// <summary>
        /// Searches for the data item with a column that has the specified value.
        /// </summary>
        /// <param name="key">The value to locate in the data source.</param>
        /// <returns>The zero-based index of the record that matches the specified index value.</returns>
        new public int Find(object key)
        {
            try
            {
                // The emptiness test counts rows in the whole table, not in the bound view.
                DataTable oTable = (DataTable)this.oDataSource;
                int iPos;
                if (oTable.Rows.Count > 0)
                {
                    // Searches on the first primary-key column, using DataColumn.ToString, which
                    // gives its ColumnName unless an Expression is set; a table without a primary
                    // key fails on PrimaryKey[0] and surfaces as baException.
                    iPos = base.Find(oTable.PrimaryKey[0].ToString(), key);
                    // Position follows the result even on a miss, but oldPosition moves only on a
                    // hit, so a later Cancel or Undo returns to the last found or remembered row.
                    this.Position = iPos;
                    if (iPos >= 0)
                        this.oldPosition = this.Position;
                    return iPos;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        // Basically does not need to move selection ... only tryng to find:
        // is Case sensitive after look in MSDN.
        public bool Exist(object key)
        {
            try
            {
                // Same search as Find, but Position and oldPosition are left alone; an empty table
                // gives false without searching.
                DataTable oTable = (DataTable)this.oDataSource;
                int iPos;
                if (oTable.Rows.Count > 0)
                {
                    iPos = base.Find(oTable.PrimaryKey[0].ToString(), key);
                    if (iPos >= 0)
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }

        }
        #endregion DataSource, indexer and Find


        #region Implementation of the Original value
        /// <summary>
        /// Snapshot of a row keyed by column name, filled by SaveRowData on most state changes and
        /// read back by RestoreRowData on New or Undo; Original returns this same Hashtable
        /// instance.
        /// </summary>
        private Hashtable OriginalValue		= null;
        public IDictionary Original
        {
            get
            {
                return this.OriginalValue;
            }
        }

        /// <SUMMARY>
        /// Saves current values to a dictionary.
        /// </SUMMARY>
        /// <PARAM name="storage">Dictionary that values are saved.</PARAM>
        public void SaveRowData(IDictionary storage)
        {
            try
            {
                // Iterates the table's columns and reads each through the indexer, so with no
                // current row every entry becomes the indexer's null result; existing keys are
                // overwritten and none are removed.
                foreach (DataColumn col in ((DataTable)this.oDataSource).Columns)
                {
                    storage[col.ColumnName] = this[col.ColumnName];
                }
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <SUMMARY>
        /// Restores values from a dictionary.
        /// </SUMMARY>
        /// <PARAM name="storage">Dictionary that values are restored.</PARAM>
        public void RestoreRowData(IDictionary storage)
        {
            try
            {
                foreach (DataColumn col in ((DataTable)this.oDataSource).Columns)
                {
                    // A column is written back only if it is writable, has a non-null saved value
                    // (a Hashtable also gives null for a missing key) and is not both Unique and
                    // AutoIncrement, so generated keys keep their current value.
                    if (
                        !(col.ReadOnly || (storage[col.ColumnName] == null)) && 
                        !(col.Unique && col.AutoIncrement))
                        this[col.ColumnName] = storage[col.ColumnName];
                }
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Position remembered when a transaction begins, after a Find hit and after a Confirm;
        /// while it is -1 the cancel branch neither restores nor repositions.
        /// </summary>
        private int oldPosition = -1;
        #endregion Implementation of the Original value

        public baBindingManager()
		{
            // The snapshot dictionary exists from construction, so SaveRowData and RestoreRowData
            // work before any transaction.
            this.OriginalValue = new System.Collections.Hashtable();
        }

		#region Implementation of the ITransactionState interface

        /// <summary>
        /// Updated only at the end of the setter, so throughout the switch it holds the state being
        /// left.
        /// </summary>
        TransactionStateKind transactionState = TransactionStateKind.None;
        public TransactionStateKind TransactionState
        {
            get
            {
                return this.transactionState;
            }
            set
            {
                // Will carries the requested state and may be rewritten to Browse by the switch;
                // Will, not value, becomes the stored state.
                TransactionStateChangeArgs Will = new TransactionStateChangeArgs(value);
                try
                {
                    // Without a data source the switch, TransactionStateChange and
                    // TransactionStateChanging are skipped, but TransactionStateChanged still
                    // fires and the state is still stored.
                    if (this.DataSource != null)
                    { 
                        OnTransactionStateChange(this, new TransactionStateChangeArgs(this.transactionState), Will);
                        switch (value)
                        {
                            case TransactionStateKind.Add:
                                // PositionChanged handlers are held off while AddNew inserts the
                                // row and the position moves to it; the remembered position and
                                // snapshot describe the row that was current before the insert,
                                // which the cancel branch returns to.
                                StopRepositioning();
                                this.oldPosition = this.Position;
                                SaveRowData(this.OriginalValue);
                                try
                                {
                                    this.Position = this.List.IndexOf(this.AddNew());
                                }
                                finally
                                {
                                    StartRepositioning();
                                }
			                    OnTransactionStateChanging(this, new TransactionStateChangeArgs(this.transactionState), new TransactionStateChangeArgs(value));
                                break;
                            case TransactionStateKind.Edit:
                                SaveRowData(this.OriginalValue);
                                this.oldPosition = this.Position;
			                    OnTransactionStateChanging(this, new TransactionStateChangeArgs(this.transactionState), new TransactionStateChangeArgs(value));
                                break;
                            case TransactionStateKind.Delete:
                                SaveRowData(this.OriginalValue);
                                this.oldPosition = this.Position;
			                    OnTransactionStateChanging(this, new TransactionStateChangeArgs(this.transactionState), new TransactionStateChangeArgs(value));
                                break;
                            case TransactionStateKind.None:
                                SaveRowData(this.OriginalValue);
                                // With an empty list Position carries no row, so the earlier
                                // remembered position is kept.
                                if (this.List.Count > 0)
                                    this.oldPosition = this.Position;
                                OnTransactionStateChanging(this, new TransactionStateChangeArgs(this.transactionState), new TransactionStateChangeArgs(value));
                                break;
                            case TransactionStateKind.Disable:
                                SaveRowData(this.OriginalValue);
                                if (this.List.Count > 0)
                                    this.oldPosition = this.Position;
			                    OnTransactionStateChanging(this, new TransactionStateChangeArgs(this.transactionState), new TransactionStateChangeArgs(value));
                                break;
                            case TransactionStateKind.Browse:
                            case TransactionStateKind.New:
                            case TransactionStateKind.Cancel:
                            case TransactionStateKind.Undo:
                                // Leaving Add, Edit or Delete first discards pending edits with
                                // CancelEdit, which for a row added by AddNew removes it from the
                                // list; that shift is why the position handling below follows.
                                if (this.transactionState == TransactionStateKind.Add
                                    || this.transactionState == TransactionStateKind.Edit
                                    || this.transactionState == TransactionStateKind.Delete)
                                {
                                    try 
                                    {
                                        this.StopRepositioning();
                                        this.CancelEdit();
                                    }
                                    finally
                                    {
                                        this.StartRepositioning();
                                    }
                                }
                                // On an empty list the position becomes -1 and a New request is
                                // turned into Browse in Will, so Browse is what gets stored.
                                if (this.List.Count <= 0)
                                {
                                    this.Position = -1;
                                    if (Will.TransactionState == TransactionStateKind.New)
                                        Will.TransactionState = TransactionStateKind.Browse;
                                }
                                else
                                if (oldPosition >= 0)
                                {
                                    // Browse is replaced by DefaultTransactionState only in the
                                    // local value, which feeds the restore test and the
                                    // TransactionStateChanging arguments; Will, and so the stored
                                    // state, stays Browse.
                                    if (value == TransactionStateKind.Browse)
                                        value = this.DefaultTransactionState; 
                                    // Example: Edit began at row 3 and the user moved to row 5;
                                    // Cancel finds 5 != 3 and, because the old state was Edit,
                                    // moves back to 3. Had the user stayed on row 3, New or Undo
                                    // would also copy the snapshot back into the row.
                                    if (this.Position == this.oldPosition) 
                                    {
                                        if (value == TransactionStateKind.New || value == TransactionStateKind.Undo)
                                        {
                                             RestoreRowData(this.OriginalValue); 
                                        }
                                    }
                                    else
                                    {
                                        if (
                                            this.transactionState == TransactionStateKind.Add
                                        ||  this.transactionState == TransactionStateKind.Edit
                                        ||  this.transactionState == TransactionStateKind.Delete
                                        )
                                            this.Position = this.oldPosition;
                                    }
                                }
			                    OnTransactionStateChanging(this, new TransactionStateChangeArgs(this.transactionState), new TransactionStateChangeArgs(value));
                                break;
                            case TransactionStateKind.Confirm:
				                // TransactionStateChanging runs before the commit, so
				                // AddConfirmed, EditConfirmed or DeleteConfirmed handlers still
				                // see the row as it was before EndEdit or RemoveCurrent.
				                OnTransactionStateChanging(this, new TransactionStateChangeArgs(this.transactionState), new TransactionStateChangeArgs(value));
                                if (this.transactionState == TransactionStateKind.Delete)
                                {
                                        try 
                                        {
                                            this.StopRepositioning();
                                            // RemoveCurrent is attempted only when removal is
                                            // allowed and the position is not negative, with
                                            // PositionChanged handlers silenced while the list
                                            // shrinks.
                                            if (this.AllowRemove && this.Position >= 0 && this.Position <= this.Count)
                                            {
                                                this.RemoveCurrent(); 
                                            }
                                        }
                                        finally
                                        {
                                            this.StartRepositioning();
                                        }
                                        // After a removal the remembered position is the row that
                                        // moved into place; if the list is now empty, Confirm is
                                        // turned into Browse.
                                        this.oldPosition = this.Position;
                                        if (this.List.Count <= 0)
                                        {
                                            this.Position = -1;
                                            Will.TransactionState = TransactionStateKind.Browse;
                                        }
                                }
                                else
                                {
                                            // Any state other than Delete is committed with
                                            // EndEdit, and the position it leaves becomes the
                                            // remembered one.
                                            this.EndEdit();
                                        this.oldPosition = this.Position;
                                }
                                // The snapshot is retaken after the commit so it matches the
                                // stored row.
                                SaveRowData(this.OriginalValue);
                                break;
                        }
                    }
			        OnTransactionStateChanged(this, 
                        new TransactionStateChangeArgs(this.transactionState), Will);
                    // A confirmed Delete that left rows stores the new state first and then raises
                    // PositionChanged by hand, because this class's handlers were detached during
                    // RemoveCurrent and missed the move; they see Confirm as the current state,
                    // and the base event fires again too.
                    if (this.transactionState == TransactionStateKind.Delete
                        && Will.TransactionState == TransactionStateKind.Confirm)
                    {
                        this.transactionState = Will.TransactionState;
                        // Maintains to PositionChanged event (data from info can be delay = 1 position!).
                        this.OnPositionChanged(new EventArgs());
                    }
                    this.transactionState = Will.TransactionState;
                }
                catch (Exception ex)
                {
                    throw new baException(ex, MethodInfo.GetCurrentMethod());
                }
            }
        }

		#endregion Implementation of the ITransactionState interface

        #region Stop & Startreposition on transaction change
        EventHandler oldPositionChanged = null;
        /// <summary>
        /// Saves and clears this class's PositionChanged handler list; StartRepositioning puts the
        /// saved list back, so handlers added in between are dropped, and each Stop needs a
        /// following Start, as the setter ensures with finally.
        /// </summary>
        public void StopRepositioning()
        {
            this.oldPositionChanged		= this.PositionChanged;
            this.PositionChanged		= null;
        }
        public void StartRepositioning()
        {
            this.PositionChanged		= this.oldPositionChanged;
        }
        #endregion Stop & Startreposition on transaction change


        #region Implementation of the Table, Filter 
        public string TableName
		{
			get
			{
				return this.sTableName;
			}
			set
			{
				this.sTableName = value;
			}
		}

		public override string Filter
		{
			get
			{
				return this.sFilter;
			}
			set
			{
				this.sFilter = value;
			}
		}
        #endregion Implementation of the Table, Filter 

        #region ClearDatasource
        /// <summary>
        /// Removes every row of the bound table and does nothing when DataSource is not a table or
        /// is already empty; the transaction state and snapshot are left unchanged.
        /// </summary>
        public void ClearDatasource()
        {
            if (this.DataSource is DataTable)
            {
                if (((DataTable)this.DataSource).Rows.Count > 0)
                {
                    ((DataTable)this.DataSource).Clear();
                }
            }      
        }
        #endregion ClearDatasource

        #region DoFetchData
        public event FetchDataEventHandler FetchData;
        protected void OnFetchData(object sender, BindingManagerArgs e)
        {
            try
            {
                if (this.FetchData != null) this.FetchData(sender, e);
            }
            catch (Exception ex)
            {
                throw new baException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Only raises FetchData with this manager in the arguments; loading rows is up to the
        /// handlers, and their exceptions come back wrapped.
        /// </summary>
        public void DoFetchData()
        {
            this.OnFetchData(this, new BindingManagerArgs(this));
        }
        #endregion DoFetchData

        #region implemented IsEmpty
        /// <summary>
        /// Uses this.Count, which counts the bound view rather than the table, so the result is
        /// true when no table is set or the view shows no rows.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if  (
                    		   (this.oDataSource != null) 
                            && (((DataTable)this.oDataSource).Rows != null)
                            && (this.Count > 0) 
                    ) 
                    return false;
                else
                    return true;
            }
        }
        #endregion implemented IsEmpty

        #region Implementation of the Enabled
        public  bool Enabled
        {
            get
            {
                return this.bEnabled;
            }
            set
            {
                // Disabling reports TransactionStateChanged from the current state to None and
                // remembers that state without changing TransactionState; enabling reports None
                // back to the remembered state and forgets it. A None state at disable time
                // records nothing, so the next enable raises nothing, and repeated disables keep
                // the first remembered state.
                this.bEnabled = value;
                if (this.bEnabled)
                {
                    if (this.OldEnableDisableTransactionState != TransactionStateKind.None)
                    {
                        this.OnTransactionStateChanged(this, 
                            new TransactionStateChangeArgs(TransactionStateKind.None), 
                            new TransactionStateChangeArgs(this.OldEnableDisableTransactionState));
                        this.OldEnableDisableTransactionState = TransactionStateKind.None;
                    }
                }
                else
                {
                    if (this.OldEnableDisableTransactionState == TransactionStateKind.None)
                    {
                        this.OldEnableDisableTransactionState = this.TransactionState;
                        this.OnTransactionStateChanged(this, 
                            new TransactionStateChangeArgs(this.TransactionState), 
                            new TransactionStateChangeArgs(TransactionStateKind.None));
                    }
                }
            }
        }
        TransactionStateKind OldEnableDisableTransactionState = TransactionStateKind.None;

        /// <summary>
        /// Reassigns the current state so the setter reruns that branch; in Edit, for example, it
        /// retakes the snapshot and position, and because Was equals Will, TransactionStateChanging
        /// is not raised but TransactionStateChange and TransactionStateChanged are.
        /// </summary>
        public void Refresh()
        {
            this.TransactionState = this.transactionState;
        }
        #endregion Implementation of the Enabled

        #region Moving on postion nel binding manager nel databasebinding Tool
        /// <summary>
        /// These explicit IBindingManager members forward to BindingSource navigation, so interface
        /// callers move the position without any transaction handling; each move still goes through
        /// OnPositionChanged.
        /// </summary>
        void IBindingManager.MoveLast()
        {
            base.MoveLast();
        }

        void IBindingManager.MoveFirst()
        {
            base.MoveFirst();
        }

        void IBindingManager.MovePrevious()
        {
            base.MovePrevious();
        }

        void IBindingManager.MoveNext()
        {
            base.MoveNext();
        }


        int IBindingManager.Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
            }
        }
        #endregion

        #region Defaults on transaction controllers (TransactionStateCtrl)
        /// <summary>
        /// Used by Bind as the first state, and by the cancel branch in place of Browse when it
        /// chooses whether to restore.
        /// </summary>
        private TransactionStateKind _defaultTransactionState;
        public  TransactionStateKind DefaultTransactionState
        {
            get
            {
                return _defaultTransactionState;
            }
            set
            {
                _defaultTransactionState = value;
            }
        }
        #region implemented void Bind()
        /// <summary>
        /// Binded handlers run before the default state is applied, so a data source or
        /// DefaultTransactionState they set is used by that first transition.
        /// </summary>
        public void Bind()
        {
            OnBinded(this, new EventArgs());
            TransactionState = DefaultTransactionState;
        }
        #endregion implemented void Bind()

        #region implemented Binded event
        public event EventHandler Binded;
        protected void OnBinded(object sender, EventArgs e)
        {
            if (this.Binded != null)
                this.Binded(sender, e);
        }
        #endregion implemented Binded event

        #endregion Defaults on transaction controllers (TransactionStateCtrl

    }
}
