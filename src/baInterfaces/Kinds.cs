namespace Framework.baInterfaces
{
    /// <summary>
    /// The states a binding manager and its controls pass through. None comes first, so it is the
    /// default of every field of this type.
    /// </summary>
    public enum TransactionStateKind
    {
        None,
        Add,
        Edit,
        Delete,
        Confirm,
        Cancel,
        Undo,
        Browse,
        New,
        Disable,
        Null,
        Del,
        Save,
        Find,
        NewTransactionState,
        EditTransactionState,
        QueryTransactionState,
        InitializedTransactionState,
        BeforeSaveTransactionState,
        Idle,
        Enabled,
        Insert,
        Saving,
        Deleting,
        FewRecords,
        MoreRecords,
        RequestingSave,
        RequestingCancel,
        RequestingDeleting,
        Empty
    }

    /// <summary>
    /// What a control is for: Edit a data-entry field, Browse a navigation control.
    /// </summary>
    public enum ComponentUsage
    {
        None,
        Edit,
        Browse
    }

    public enum RelationKind
    {
        None,
        Lookup,
        MasterDetail
    }
}
