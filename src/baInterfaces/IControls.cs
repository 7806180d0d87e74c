/*
 * Declares control contracts that let controllers work with controls through bare properties.
 * IState is all the enable rule in TransactionStateCtrl needs, and IAddEditDelete hands
 * AddEditDelCtrl the four buttons it enables.
 */
using System;
using System.Drawing;

namespace Framework.baInterfaces
{
    public interface IState
    {
        bool Enabled { get; set; }
    }

    public interface IButton
    {
        Point Location { get; set; }
        bool Enabled { get; set; }
        string Name { get; set; }
        event EventHandler Click;
    }

    public interface ITextBox
    {
        bool Focus();
        bool Enabled { get; set; }
        string Name { get; set; }
        Point Location { get; set; }
        Size Size { get; set; }
        int TabIndex { get; set; }
    }

    public interface IComboBox
    {
        bool Focus();
        bool Enabled { get; set; }
        Point Location { get; set; }
    }

    public interface IGrid
    {
        bool Focus();
        bool Enabled { get; set; }
        Point Location { get; set; }
    }

    public interface ITreeView
    {
        bool Focus();
        Point Location { get; set; }
    }

    public interface IAddEditDelete
    {
        event AddEditDelEventHandler AddClick;
        event AddEditDelEventHandler EditClick;
        event AddEditDelEventHandler DeleteClick;
        event AddEditDelEventHandler ConfirmClick;
        /// <summary>
        /// AddEditDelCtrl listens to this event and sets the buttons for each new state it carries.
        /// </summary>
        event AddEditDelEventHandler TransactionStateChanged;

        /// <summary>
        /// The buttons are exposed as IButton, so the controller can enable each one without
        /// knowing its control type.
        /// </summary>
        IButton AddButton { get; }
        IButton EditButton { get; }
        IButton DeleteButton { get; }
        IButton ConfirmButton { get; }
        Point Location { get; set; }
    }
}
