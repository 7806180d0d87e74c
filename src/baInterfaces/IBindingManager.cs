/*
 * Declares the contracts of the binding layer: a settable transaction state, a Bind step with a
 * Binded event, a relation marker with no members, and the manager with its row cursor, indexer,
 * fetch and three state events.
 */
using System;

namespace Framework.baInterfaces
{
    public interface ITransactionState
    {
        TransactionStateKind TransactionState { get; set; }
    }

    public interface IBindable
    {
        void Bind();
        event EventHandler Binded;
    }

    public interface IBindingRelation
    {
    }

    public interface IBindingManager
    {
        object DataSource { get; }
        object this[object columnName] { get; set; }
        int Find(object key);
        string Filter { get; set; }
        TransactionStateKind TransactionState { get; set; }
        bool Enabled { get; set; }
        bool IsEmpty { get; }
        int Count { get; }
        int Position { get; set; }
        void MoveFirst();
        void MoveLast();
        void MovePrevious();
        void MoveNext();
        void ClearDatasource();
        void DoFetchData();

        event EventHandler PositionChanged;
        /// <summary>
        /// For each step these are raised in the order Change, Changing, then Changed.
        /// </summary>
        event TransactionStateChangeEventHandler TransactionStateChange;
        event TransactionStateChangeEventHandler TransactionStateChanging;
        event TransactionStateChangeEventHandler TransactionStateChanged;
    }
}
