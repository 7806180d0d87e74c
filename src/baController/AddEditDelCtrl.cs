using System;
using Framework.baInterfaces;

namespace Framework.UI.baController
{
    /// <summary>
    /// Enables the buttons of an add/edit/delete bar that fit the bar's transaction state.
    /// </summary>
    public class AddEditDelCtrl
    {
        private IAddEditDelete view;

        public AddEditDelCtrl(IAddEditDelete view, TransactionStateKind state)
        {
            this.view = view;
            SetTransactionState(state);
            this.view.TransactionStateChanged += new AddEditDelEventHandler(view_TransactionStateChanged);
        }

        private void view_TransactionStateChanged(object sender, AddEditDelEventArgs e)
        {
            SetTransactionState(e.TransactionState);
        }

        /// <summary>
        /// None and Disable disable all four buttons. Add, Edit and Delete leave their own button
        /// (a second click may cancel) and Confirm enabled. Any other state enables Add, Edit and
        /// Delete and disables Confirm.
        /// </summary>
        private void SetTransactionState(TransactionStateKind state)
        {
            bool idle = state == TransactionStateKind.None || state == TransactionStateKind.Disable;
            bool pending = state == TransactionStateKind.Add
                        || state == TransactionStateKind.Edit
                        || state == TransactionStateKind.Delete;

            this.view.AddButton.Enabled = !idle && (!pending || state == TransactionStateKind.Add);
            this.view.EditButton.Enabled = !idle && (!pending || state == TransactionStateKind.Edit);
            this.view.DeleteButton.Enabled = !idle && (!pending || state == TransactionStateKind.Delete);
            this.view.ConfirmButton.Enabled = pending;
        }
    }
}
