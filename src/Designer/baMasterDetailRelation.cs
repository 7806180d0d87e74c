/*
 * Keeps a detail binding manager in step with a master one. When the master settles on a new row,
 * the detail is filtered on its foreign key against the master's primary key and refetched, and
 * the master's state is then set from whether the detail has rows. State changes on either manager
 * are mirrored onto the other through switch tables, with the inherited
 * StopTransactionChangeEvents flag keeping the two mirroring handlers from feeding each other. The
 * TransactionStateChanged and PositionChanged handlers instead detach themselves while they work
 * and reattach in finally, so their own state assignments do not re-enter them.
 */
using System;
using Framework.baInterfaces;

namespace Framework.UI.baWinControls.Designer
{
    public class baMasterDetailRelation : baGenericRelation
    {
        /// <summary>
        /// Primary key of the master row the detail was last refetched for; starting at -1, the
        /// first qualifying state change with any other key value triggers a fetch.
        /// </summary>
        int oldMasterRowID = -1;

        /// <summary>
        /// Both binding managers and the key column names read below come from the relation handed
        /// to the base class; this class adds only oldMasterRowID.
        /// </summary>
        public baMasterDetailRelation(baBindingRelation bindingRelation): base (bindingRelation){}

        /// <summary>
        /// Builds a filter of the form foreign key = master key value, e.g. column CustomerID and
        /// key 42 give "CustomerID = 42", then hands the detail manager to FetchData to load with
        /// it.
        /// </summary>
        protected override void MasterRepositioned()
        {
            // With no detail manager or a null master key, the old filter stays and nothing is
            // fetched.
            if (bindingRelation.DetailBindingManager != null)
                if (bindingRelation.MasterBindingManager[bindingRelation.MasterPrimaryKey] != null)
                {
                    bindingRelation.DetailBindingManager.Filter = bindingRelation.DetailForeignKey + " = " + bindingRelation.MasterBindingManager[bindingRelation.MasterPrimaryKey];
                    FetchData(bindingRelation.DetailBindingManager);
                }
        }

        protected override void MasterBindingManager_TransactionStateChanged(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
        {
            // Detach first, because the TransactionState assignments below would otherwise raise
            // this event again and recurse into this handler.
            bindingRelation.MasterBindingManager.TransactionStateChanged -= new Framework.baInterfaces.TransactionStateChangeEventHandler(MasterBindingManager_TransactionStateChanged);

            try
            {
                // Refetch only when the master key differs from the last one and the new state is
                // none of Browse, FewRecords, Insert, Saving or Deleting. Example: old -1, key 7,
                // new state MoreRecords refetches and stores 7; a later change with the key still
                // 7 skips. A null key converts to 0.
                if ((oldMasterRowID != Convert.ToInt32(bindingRelation.MasterBindingManager[bindingRelation.MasterPrimaryKey])) && 
                    (Will.TransactionState != TransactionStateKind.Browse) &&
                    (Will.TransactionState != TransactionStateKind.FewRecords) &&
                    (Will.TransactionState != TransactionStateKind.Insert) &&
                    (Will.TransactionState != TransactionStateKind.Saving) &&
                    (Will.TransactionState != TransactionStateKind.Deleting)
                    )
                {
                    // Remember the key before fetching so repeated state changes on the same row
                    // do not refetch.
                    oldMasterRowID = Convert.ToInt32(bindingRelation.MasterBindingManager[bindingRelation.MasterPrimaryKey]);
                    MasterRepositioned();

                    // After the fetch, an absent or empty detail puts the master in MoreRecords,
                    // while a detail with rows moves it to RequestingSave.
                    if (bindingRelation.DetailBindingManager == null || bindingRelation.DetailBindingManager.IsEmpty)
                        bindingRelation.MasterBindingManager.TransactionState = TransactionStateKind.MoreRecords;
                    else
                        bindingRelation.MasterBindingManager.TransactionState = TransactionStateKind.RequestingSave;
                }
            }
            finally
            {
                // Reattach in finally so an exception from the fetch or a state setter does not
                // leave the handler detached for good.
                bindingRelation.MasterBindingManager.TransactionStateChanged += new Framework.baInterfaces.TransactionStateChangeEventHandler(MasterBindingManager_TransactionStateChanged);
            }
        }

        /// <summary>
        /// Reasserts the master state after a move, with the same detach and reattach guard so the
        /// assignments cannot re-enter this handler.
        /// </summary>
        protected override void MasterBindingManager_PositionChanged(object sender, System.EventArgs e)
        {
            bindingRelation.MasterBindingManager.PositionChanged -= new EventHandler(MasterBindingManager_PositionChanged);
            try
            {

                // FewRecords and MoreRecords both collapse to MoreRecords, e.g. a master in
                // FewRecords that moves to another row ends in MoreRecords.
                if (bindingRelation.MasterBindingManager.TransactionState == TransactionStateKind.MoreRecords ||
                    bindingRelation.MasterBindingManager.TransactionState == TransactionStateKind.FewRecords) 
                    bindingRelation.MasterBindingManager.TransactionState = TransactionStateKind.MoreRecords;

                // RequestingSave is assigned to itself, passing the unchanged state through the
                // TransactionState setter once more.
                if (bindingRelation.MasterBindingManager.TransactionState == TransactionStateKind.RequestingSave) 
                    bindingRelation.MasterBindingManager.TransactionState = TransactionStateKind.RequestingSave;
            }
            finally
            {
                bindingRelation.MasterBindingManager.PositionChanged += new EventHandler(MasterBindingManager_PositionChanged);
            }
        }

        /// <summary>
        /// Mirrors a master state change onto the detail. The flag is shared with
        /// DetailBindingManager_TransactionStateChange, so detail changes made here do not bounce
        /// back into the master through that handler; while the flag is set, this handler does
        /// nothing.
        /// </summary>
        protected override void MasterBindingManager_TransactionStateChange(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
        {

            if (!StopTransactionChangeEvents)
            {
                StopTransactionChangeEvents = true;

                // Browse, Insert and Saving all clear the detail to Empty; every detail assignment
                // in this switch is skipped when no detail manager exists.
                switch (Will.TransactionState)
                {
                    case TransactionStateKind.Browse:
                        if (bindingRelation.DetailBindingManager != null)
                            bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.Empty;
                        break;

                    case TransactionStateKind.Insert:
                        if (bindingRelation.DetailBindingManager != null)
                            bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.Empty;
                        break;

                    case TransactionStateKind.Saving:
                        if (bindingRelation.DetailBindingManager != null)
                            bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.Empty;
                        break;

                    // Deleting clears the detail only when coming from Browse, MoreRecords,
                    // FewRecords or RequestingSave; from any other state the detail is left as it
                    // is.
                    case TransactionStateKind.Deleting:
                        switch (Was.TransactionState)
                        {
                            case TransactionStateKind.Browse:
                            case TransactionStateKind.MoreRecords:
                            case TransactionStateKind.FewRecords:
                            case TransactionStateKind.RequestingSave:
                                if (bindingRelation.DetailBindingManager != null)
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.Empty;
                                break;
                        }
                        break;

                    // Reaching Empty from one of the three Requesting states leaves the detail
                    // alone; from any other state the detail is cleared too.
                    case TransactionStateKind.Empty:
                        switch (Was.TransactionState)
                        {
                            case TransactionStateKind.RequestingCancel:
                            case TransactionStateKind.RequestingDeleting:
                            case TransactionStateKind.RequestingSave:
                                break;

                            default:
                                if (bindingRelation.DetailBindingManager != null)
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.Empty;
                                break;
                        }
                        break;

                    // Entering FewRecords after Insert opens the detail to MoreRecords only when
                    // the master holds more than one row, so a master with Count 1 leaves the
                    // detail unchanged.
                    case TransactionStateKind.FewRecords:
                        switch (Was.TransactionState)
                        {
                            case TransactionStateKind.Insert:
                                if (bindingRelation.DetailBindingManager != null && bindingRelation.MasterBindingManager.Count > 1)
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.MoreRecords;
                                break;

                            case TransactionStateKind.Empty:
                            case TransactionStateKind.Deleting:
                            case TransactionStateKind.Saving:
                            case TransactionStateKind.RequestingCancel:
                            case TransactionStateKind.RequestingDeleting:
                            case TransactionStateKind.RequestingSave:
                                // When the detail already has rows, the proposed master state in
                                // the args is rewritten to RequestingSave rather than set on the
                                // manager; the detail still moves to MoreRecords either way.
                                if (bindingRelation.DetailBindingManager != null && bindingRelation.DetailBindingManager.Count > 0)
                                {
                                    Will.TransactionState = TransactionStateKind.RequestingSave;  
                                }
                                if (bindingRelation.DetailBindingManager != null)
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.MoreRecords;
                                break;

                            default:
                                if (bindingRelation.DetailBindingManager != null)
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.MoreRecords;
                                break;
                        }
                        break;

                    // MoreRecords and RequestingSave share one table: after Deleting the detail
                    // opens only if the master still has more than one row, after Empty,
                    // RequestingCancel or RequestingDeleting it stays put, and after Saving or a
                    // browsing state it moves to MoreRecords. A previous state not listed leaves
                    // the detail unchanged.
                    case TransactionStateKind.MoreRecords:
                    case TransactionStateKind.RequestingSave:
                        switch (Was.TransactionState)
                        {
                            case TransactionStateKind.Deleting:
                                if (bindingRelation.DetailBindingManager != null && bindingRelation.MasterBindingManager.Count > 1)
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.MoreRecords;
                                break;

                            case TransactionStateKind.Empty:
                            case TransactionStateKind.RequestingCancel:
                            case TransactionStateKind.RequestingDeleting:
                                break;

                            case TransactionStateKind.Saving:
                                if (bindingRelation.DetailBindingManager != null)
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.MoreRecords;
                                break;

                            case TransactionStateKind.Browse:
                            case TransactionStateKind.MoreRecords:
                            case TransactionStateKind.Insert:
                            case TransactionStateKind.FewRecords:
                            case TransactionStateKind.RequestingSave:
                                if (bindingRelation.DetailBindingManager != null)
                                {
                                    bindingRelation.DetailBindingManager.TransactionState = TransactionStateKind.MoreRecords;
                                }
                                break;
                        }
                        break;


                }

                // Cleared only on normal exit; the flag must be false again before either
                // mirroring handler reacts to the next change.
                StopTransactionChangeEvents = false;
            }
        }

        /// <summary>
        /// Picks the master state that matches a detail change: MoreRecords while the detail is
        /// below a row threshold, RequestingSave once it reaches it. Insert to MoreRecords,
        /// Deleting to FewRecords, and Browse, MoreRecords or Saving need one row; Insert to
        /// FewRecords and Deleting to MoreRecords need two. Example: Was Insert, Will FewRecords
        /// with 1 detail row gives MoreRecords, with 2 rows RequestingSave.
        /// </summary>
        TransactionStateKind DetailBindingManager_TransactionState_Initial(TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
        {
            // Starts from the detail's proposed state, so an Insert or Deleting transition to a
            // state other than MoreRecords or FewRecords, e.g. Browse, hands that state straight
            // to the master.
            TransactionStateKind newState = Will.TransactionState;
            switch (Was.TransactionState)
            {
                case TransactionStateKind.Insert:
                    switch (Will.TransactionState)
                    {
                        case TransactionStateKind.MoreRecords:
                            if(!(bindingRelation.DetailBindingManager.Count >= 1))
                                newState = TransactionStateKind.MoreRecords;
                            else
                                newState = TransactionStateKind.RequestingSave;
                            break;
                        case TransactionStateKind.FewRecords:
                            if (!(bindingRelation.DetailBindingManager.Count > 1))
                                newState = TransactionStateKind.MoreRecords;
                            else
                                newState = TransactionStateKind.RequestingSave;
                            break;
                    }
                    break;
                case TransactionStateKind.Deleting:
                    switch (Will.TransactionState)
                    {
                        case TransactionStateKind.MoreRecords:
                            if (!(bindingRelation.DetailBindingManager.Count > 1))
                                newState = TransactionStateKind.MoreRecords;
                            else
                                newState = TransactionStateKind.RequestingSave;
                            break;
                        case TransactionStateKind.FewRecords:
                            if (!(bindingRelation.DetailBindingManager.Count >= 1))
                                newState = TransactionStateKind.MoreRecords;
                            else
                                newState = TransactionStateKind.RequestingSave;
                            break;
                    }
                    break;
                case TransactionStateKind.Browse:
                case TransactionStateKind.MoreRecords:
                case TransactionStateKind.Saving:
                    if (!(bindingRelation.DetailBindingManager.Count >= 1))
                        newState = TransactionStateKind.MoreRecords;
                    else
                        newState = TransactionStateKind.RequestingSave;
                    break;
                // Any other previous detail state, such as Empty or FewRecords, puts the master in
                // MoreRecords regardless of row count.
                default:
                    newState = TransactionStateKind.MoreRecords;
                    break;
            }

            return newState;
        }

        /// <summary>
        /// Mirrors a detail state change onto the master under the shared flag: Insert, Deleting
        /// and Saving empty the master, while Browse, FewRecords and MoreRecords give it the state
        /// computed by DetailBindingManager_TransactionState_Initial; other detail states leave the
        /// master untouched.
        /// </summary>
        protected override void DetailBindingManager_TransactionStateChange(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
        {
            if (!StopTransactionChangeEvents)
            {
                StopTransactionChangeEvents = true;

                switch (Will.TransactionState)
                {
                    case TransactionStateKind.Insert:
                    case TransactionStateKind.Deleting:
                    case TransactionStateKind.Saving:
                        bindingRelation.MasterBindingManager.TransactionState = TransactionStateKind.Empty;
                        break;

                    case TransactionStateKind.Browse:
                    case TransactionStateKind.FewRecords:
                    case TransactionStateKind.MoreRecords:

                        bindingRelation.MasterBindingManager.TransactionState = DetailBindingManager_TransactionState_Initial(Was, Will);
                        break;
                }


                // Reads the master state back after the assignment; if it is Browse and the master
                // has no rows, the detail's proposed state in the args is turned into Empty.
                switch (bindingRelation.MasterBindingManager.TransactionState)
                {
                    case TransactionStateKind.Browse:
                        if (bindingRelation.MasterBindingManager.IsEmpty)
                            Will.TransactionState = TransactionStateKind.Empty;
                        break;
                    default:
                        break;
                }

                StopTransactionChangeEvents = false;
            }
        }
    }
}
