/*
 * Defines event signatures and argument classes for the binding layer: managers announce state
 * steps, confirmed changes and fetches, and the button bar announces clicks.
 */
using System;

namespace Framework.baInterfaces
{
    /// <summary>
    /// Handlers get the state being left (Was) and the state being entered (Will) as separate
    /// argument objects; the example form tests this pair to spot a confirmed delete.
    /// </summary>
    public delegate void TransactionStateChangeEventHandler(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will);
    public delegate void TransactionStateConfirmedEventHandler(object sender, BindingManagerArgs e);
    public delegate void FetchDataEventHandler(object sender, BindingManagerArgs e);
    public delegate void AddEditDelEventHandler(object sender, AddEditDelEventArgs e);

    public class TransactionStateChangeArgs : EventArgs
    {
        private TransactionStateKind transactionState;

        public TransactionStateChangeArgs(TransactionStateKind transactionState)
        {
            this.transactionState = transactionState;
        }

        public TransactionStateKind TransactionState
        {
            get
            {
                return this.transactionState;
            }
            set
            {
                this.transactionState = value;
            }
        }
    }

    public class BindingManagerArgs : EventArgs
    {
        private IBindingManager bindingManager;

        /// <summary>
        /// Confirmed handlers read the affected row through this manager, as in
        /// e.BindingManager["Name"].
        /// </summary>
        public BindingManagerArgs(IBindingManager bindingManager)
        {
            this.bindingManager = bindingManager;
        }

        public IBindingManager BindingManager
        {
            get
            {
                return this.bindingManager;
            }
        }
    }

    public class AddEditDelEventArgs : EventArgs
    {
        private TransactionStateKind transactionState;

        /// <summary>
        /// Holds the bar's state when the button was clicked, not a state the click asks for.
        /// </summary>
        public AddEditDelEventArgs(TransactionStateKind transactionState)
        {
            this.transactionState = transactionState;
        }

        public TransactionStateKind TransactionState
        {
            get
            {
                return this.transactionState;
            }
        }
    }
}
