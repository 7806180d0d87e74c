using System;
using Framework.baInterfaces;

namespace Framework.UI.baController
{
    /// <summary>
    /// Enables or disables one control by the transaction state of its binding manager and by
    /// what the control is used for.
    /// </summary>
    public class TransactionStateCtrl
    {
        private IState control;
        private ComponentUsage usage;

        private TransactionStateCtrl(IState control, ComponentUsage usage)
        {
            this.control = control;
            this.usage = usage;
        }

        public static TransactionStateCtrl GetTransactionStateCtrl(IState control, ComponentUsage usage)
        {
            return new TransactionStateCtrl(control, usage);
        }

        /// <summary>
        /// None and Disable disable every control. A data-entry field (Edit) is enabled only in
        /// Add and Edit; a navigation control (Browse) is disabled while Add, Edit or Delete waits
        /// for Confirm or Cancel.
        /// </summary>
        public void SetTransactionStateState(TransactionStateKind state)
        {
            bool pending = state == TransactionStateKind.Add
                        || state == TransactionStateKind.Edit
                        || state == TransactionStateKind.Delete;

            if (state == TransactionStateKind.None || state == TransactionStateKind.Disable)
                this.control.Enabled = false;
            else if (this.usage == ComponentUsage.Edit)
                this.control.Enabled = state == TransactionStateKind.Add || state == TransactionStateKind.Edit;
            else
                this.control.Enabled = !pending;
        }
    }
}
