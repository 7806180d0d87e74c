/*
 * A DataGridView that binds to the framework's binding manager and passes its transaction state
 * changes to a state controller chosen by Behaviour. It also swaps cell, row-header and
 * column-header colours whenever Enabled changes. Assigning BindingManager makes the manager the
 * grid's DataSource and subscribes to TransactionStateChanged. The handler acts only once
 * Behaviour has created a controller, so the two properties may be set in either order. Each of
 * the twenty colour properties falls back to a default on first read and caches it, and
 * OnEnabledChanged reads them to restyle the grid. The IGrid and IState members forward to the
 * inherited Control members.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

using Framework.baInterfaces;
using Framework.Lib;
using Framework.UI.baController;

namespace Framework.UI.baWinControls
{
    public class baGrid : DataGridView, IGrid, IState
    {
        /// <summary>
        /// Kept so the getter returns what was assigned; the rows themselves are read through
        /// DataSource.
        /// </summary>
        private baInterfaces.IBindingManager oBindingManager;
        /// <summary>
        /// Null while Behaviour is None, and transaction state changes are then ignored.
        /// </summary>
        private TransactionStateCtrl stateMachineCtrl = null;
        private ComponentUsage oBehaviour = ComponentUsage.None;
        /// <summary>
        /// Color.Empty means not set yet. Each property getter replaces it with its default on
        /// first read and keeps that value, so later changes to BackColor or ForeColor no longer
        /// affect it.
        /// </summary>
        private Color disableBackColor = Color.Empty;
        private Color disableForeColor = Color.Empty;
        private Color disableAlternateBackColor = Color.Empty;
        private Color disableAlternateForeColor = Color.Empty;
        private Color disableSelectionBackColor = Color.Empty;
        private Color disableSelectionForeColor = Color.Empty;
        private Color disableIndicatorBackColor = Color.Empty;
        private Color disableIndicatorForeColor = Color.Empty;
        private Color disableHeaderBackColor = Color.Empty;
        private Color disableHeaderForeColor = Color.Empty;
        private Color enableBackColor = Color.Empty;
        private Color enableForeColor = Color.Empty;
        private Color enableAlternateBackColor = Color.Empty;
        private Color enableAlternateForeColor = Color.Empty;
        private Color enableSelectionBackColor = Color.Empty;
        private Color enableSelectionForeColor = Color.Empty;
        private Color enableIndicatorBackColor = Color.Empty;
        private Color enableIndicatorForeColor = Color.Empty;
        private Color enableHeaderBackColor = Color.Empty;
        private Color enableHeaderForeColor = Color.Empty;

        public baGrid()
            : base()
        {
            DataError += new DataGridViewDataErrorEventHandler(baGrid_DataError);
        }

        ~baGrid()
        {
        }

        public IBindingManager BindingManager
        {
            get
            {
                return oBindingManager;
            }
            set
            {
                // Assigning null stores null but leaves DataSource as it was. The handler on the
                // previous manager is removed before the new one is added.
                try
                {
                    if (oBindingManager != null)
                        oBindingManager.TransactionStateChanged -= new TransactionStateChangeEventHandler(oBindingManager_TransactionStateChanged);
                    oBindingManager = value;

                    if (value != null)
                    {
                        // The manager itself becomes the data source, so it must be a type
                        // DataGridView accepts as a DataSource, or this assignment throws.
                        DataSource = value;
                        oBindingManager.TransactionStateChanged += new TransactionStateChangeEventHandler(oBindingManager_TransactionStateChanged);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as baException carrying the current method, so
                    // callers never see the raw exception from this setter.
                    throw new baException(ex, MethodInfo.GetCurrentMethod());
                }
            }
        }

        /// <summary>
        /// Writes only the row index to debug output and leaves the event arguments unchanged.
        /// </summary>
        private void baGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Debug.WriteLine("e.RowIndex = " + e.RowIndex);
        }

        /// <summary>
        /// Only the upcoming state in Will is used and Was is ignored. The state is handed to the
        /// controller created by Behaviour, so nothing happens while Behaviour is None.
        /// </summary>
        private void oBindingManager_TransactionStateChanged(object sender, TransactionStateChangeArgs Was, TransactionStateChangeArgs Will)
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

        public ComponentUsage Behaviour
        {
            get
            {
                return oBehaviour;
            }
            set
            {
                try
                {
                    // The controller is assigned before oBehaviour, so if GetTransactionStateCtrl
                    // throws, Behaviour keeps reporting its previous value.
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
        /// Always returns null and discards any value assigned to it.
        /// </summary>
        public string ValueField
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// This property and the disabled alternate and selection back colours default to the system
        /// ButtonFace colour, and all the disabled fore colours to GrayText, so disabled text stays
        /// readable. The default is cached on first read, whether a designer or OnEnabledChanged
        /// does that read.
        /// </summary>
        [Category("StateBehaviors")]
        public Color DisableBackColor
        {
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
        [Category("StateBehaviors")]
        public Color DisableForeColor
        {
            get
            {
                if (disableForeColor == Color.Empty)
                    disableForeColor = Color.FromKnownColor(KnownColor.GrayText);
                return disableForeColor;
            }
            set
            {
                disableForeColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color DisableAlternateBackColor
        {
            get
            {
                if (disableAlternateBackColor == Color.Empty)
                    disableAlternateBackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                return disableAlternateBackColor;
            }
            set
            {
                disableAlternateBackColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color DisableAlternateForeColor
        {
            get
            {
                if (disableAlternateForeColor == Color.Empty)
                    disableAlternateForeColor = Color.FromKnownColor(KnownColor.GrayText);
                return disableAlternateForeColor;
            }
            set
            {
                disableAlternateForeColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color DisableSelectionBackColor
        {
            get
            {
                if (disableSelectionBackColor == Color.Empty)
                    disableSelectionBackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                return disableSelectionBackColor;
            }
            set
            {
                disableSelectionBackColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color DisableSelectionForeColor
        {
            get
            {
                if (disableSelectionForeColor == Color.Empty)
                    disableSelectionForeColor = Color.FromKnownColor(KnownColor.GrayText);
                return disableSelectionForeColor;
            }
            set
            {
                disableSelectionForeColor = value;
            }
        }
        /// <summary>
        /// The indicator and header disabled back colours default to the grid's BackColor as it is
        /// at the first read.
        /// </summary>
        [Category("StateBehaviors")]
        public Color DisableIndicatorBackColor
        {
            get
            {
                if (disableIndicatorBackColor == Color.Empty)
                    disableIndicatorBackColor = BackColor;
                return disableIndicatorBackColor;
            }
            set
            {
                disableIndicatorBackColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color DisableIndicatorForeColor
        {
            get
            {
                if (disableIndicatorForeColor == Color.Empty)
                    disableIndicatorForeColor = Color.FromKnownColor(KnownColor.GrayText);
                return disableIndicatorForeColor;
            }
            set
            {
                disableIndicatorForeColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color DisableHeaderBackColor
        {
            get
            {
                if (disableHeaderBackColor == Color.Empty)
                    disableHeaderBackColor = BackColor;
                return disableHeaderBackColor;
            }
            set
            {
                disableHeaderBackColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color DisableHeaderForeColor
        {
            get
            {
                if (disableHeaderForeColor == Color.Empty)
                    disableHeaderForeColor = Color.FromKnownColor(KnownColor.GrayText);
                return disableHeaderForeColor;
            }
            set
            {
                disableHeaderForeColor = value;
            }
        }
        /// <summary>
        /// Defaults to BackColor. All enabled back colours share this default, so an unset enabled
        /// scheme restores the grid's own background.
        /// </summary>
        [Category("StateBehaviors")]
        public Color EnableBackColor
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
        /// Defaults to ForeColor, like all the other enabled fore colours.
        /// </summary>
        [Category("StateBehaviors")]
        public Color EnableForeColor
        {
            get
            {
                if (enableForeColor == Color.Empty)
                    enableForeColor = ForeColor;
                return enableForeColor;
            }
            set
            {
                enableForeColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color EnableAlternateBackColor
        {
            get
            {
                if (enableAlternateBackColor == Color.Empty)
                    enableAlternateBackColor = BackColor;
                return enableAlternateBackColor;
            }
            set
            {
                enableAlternateBackColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color EnableAlternateForeColor
        {
            get
            {
                if (enableAlternateForeColor == Color.Empty)
                    enableAlternateForeColor = ForeColor;
                return enableAlternateForeColor;
            }
            set
            {
                enableAlternateForeColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color EnableSelectionBackColor
        {
            get
            {
                if (enableSelectionBackColor == Color.Empty)
                    enableSelectionBackColor = BackColor;
                return enableSelectionBackColor;
            }
            set
            {
                enableSelectionBackColor = value;
            }
        }
        /// <summary>
        /// Defaults to ForeColor, not BackColor, when never assigned.
        /// </summary>
        [Category("StateBehaviors")]
        public Color EnableSelectionForeColor
        {
            get
            {
                if (enableSelectionForeColor == Color.Empty)
                    enableSelectionForeColor = ForeColor;
                return enableSelectionForeColor;
            }
            set
            {
                enableSelectionForeColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color EnableIndicatorBackColor
        {
            get
            {
                if (enableIndicatorBackColor == Color.Empty)
                    enableIndicatorBackColor = BackColor;
                return enableIndicatorBackColor;
            }
            set
            {
                enableIndicatorBackColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color EnableIndicatorForeColor
        {
            get
            {
                if (enableIndicatorForeColor == Color.Empty)
                    enableIndicatorForeColor = ForeColor;
                return enableIndicatorForeColor;
            }
            set
            {
                enableIndicatorForeColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color EnableHeaderBackColor
        {
            get
            {
                if (enableHeaderBackColor == Color.Empty)
                    enableHeaderBackColor = BackColor;
                return enableHeaderBackColor;
            }
            set
            {
                enableHeaderBackColor = value;
            }
        }
        [Category("StateBehaviors")]
        public Color EnableHeaderForeColor
        {
            get
            {
                if (enableHeaderForeColor == Color.Empty)
                    enableHeaderForeColor = ForeColor;
                return enableHeaderForeColor;
            }
            set
            {
                enableHeaderForeColor = value;
            }
        }

        /// <summary>
        /// The base call comes first, so EnabledChanged handlers run before the restyling. Example:
        /// with EnableBackColor never set and BackColor White, the first enable stores White in
        /// enableBackColor and sets DefaultCellStyle.BackColor to White. Changing BackColor
        /// afterwards leaves that stored White in use.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            if (Enabled)
            {
                // Because the getters replace Color.Empty with a default, a style is skipped only
                // when that default itself is Color.Empty.
                if (EnableBackColor != Color.Empty)         DefaultCellStyle.BackColor = EnableBackColor;
                if (EnableForeColor != Color.Empty)         DefaultCellStyle.ForeColor = EnableForeColor;
                if (EnableAlternateBackColor != Color.Empty) AlternatingRowsDefaultCellStyle.BackColor = EnableAlternateBackColor;
                if (EnableAlternateForeColor != Color.Empty) AlternatingRowsDefaultCellStyle.ForeColor = EnableAlternateForeColor;
                // Selection colours go to both the normal and alternating styles, so a selected
                // row looks the same whichever style its row uses.
                if (EnableSelectionBackColor != Color.Empty)
                {
                    AlternatingRowsDefaultCellStyle.SelectionBackColor = EnableSelectionBackColor;
                    DefaultCellStyle.SelectionBackColor = EnableSelectionBackColor;
                }
                if (EnableSelectionForeColor != Color.Empty)
                {
                    AlternatingRowsDefaultCellStyle.SelectionForeColor = EnableSelectionForeColor;
                    DefaultCellStyle.SelectionForeColor = EnableSelectionForeColor;
                }
                // Indicator colours change only the colours of a selected row header; unselected
                // row headers keep their style.
                if (EnableIndicatorBackColor != Color.Empty) RowHeadersDefaultCellStyle.SelectionBackColor = EnableIndicatorBackColor;
                if (EnableIndicatorForeColor != Color.Empty) RowHeadersDefaultCellStyle.SelectionForeColor = EnableIndicatorForeColor;
                // Column header colours show only when EnableHeadersVisualStyles is false;
                // otherwise visual styles override them.
                if (EnableHeaderBackColor != Color.Empty) ColumnHeadersDefaultCellStyle.BackColor = EnableHeaderBackColor;
                if (EnableHeaderForeColor != Color.Empty) ColumnHeadersDefaultCellStyle.ForeColor = EnableHeaderForeColor;
            }
            else
            {
                // Mirror of the enabled branch, using the Disable properties and the same style
                // targets.
                if (DisableBackColor != Color.Empty) DefaultCellStyle.BackColor = DisableBackColor;
                if (DisableForeColor != Color.Empty) DefaultCellStyle.ForeColor = DisableForeColor;
                if (DisableAlternateBackColor != Color.Empty) AlternatingRowsDefaultCellStyle.BackColor = DisableAlternateBackColor;
                if (DisableAlternateForeColor != Color.Empty) AlternatingRowsDefaultCellStyle.ForeColor = DisableAlternateForeColor;
                if (DisableSelectionBackColor != Color.Empty)
                {
                    AlternatingRowsDefaultCellStyle.SelectionBackColor = DisableSelectionBackColor;
                    DefaultCellStyle.SelectionBackColor = DisableSelectionBackColor;
                }
                if (DisableSelectionForeColor != Color.Empty)
                {
                    AlternatingRowsDefaultCellStyle.SelectionForeColor = DisableSelectionForeColor;
                    DefaultCellStyle.SelectionForeColor = DisableSelectionForeColor;
                }
                if (DisableIndicatorBackColor != Color.Empty) RowHeadersDefaultCellStyle.SelectionBackColor = DisableIndicatorBackColor;
                if (DisableIndicatorForeColor != Color.Empty) RowHeadersDefaultCellStyle.SelectionForeColor = DisableIndicatorForeColor;
                if (DisableHeaderBackColor != Color.Empty) ColumnHeadersDefaultCellStyle.BackColor = DisableHeaderBackColor;
                if (DisableHeaderForeColor != Color.Empty) ColumnHeadersDefaultCellStyle.ForeColor = DisableHeaderForeColor;
            }
        }

        #region IGrid Members

        /// <summary>
        /// Explicit interface members forward to the inherited Control members. Setting Enabled
        /// through IGrid or IState still raises OnEnabledChanged and restyles the grid when the
        /// value actually changes.
        /// </summary>
        bool IGrid.Focus() { return Focus(); }
        bool IGrid.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
        Point IGrid.Location
        {
            get { return Location; }
            set { Location = value; }
        }

        #endregion

        #region IState Members

        bool IState.Enabled { get { return Enabled; } set { Enabled = value; } }
        #endregion
    }
}
