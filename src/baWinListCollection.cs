/*
 * Adapts a combo box's item collection to the baListCollection interface. Every member forwards to
 * the wrapped ComboBox.ObjectCollection and rethrows any exception as a baException carrying the
 * current method, so callers see one exception type whatever the combo box raised.
 */
using System;
using System.Collections.Generic;
using Framework.baInterfaces;
using System.Windows.Forms;
using Framework.Lib;

namespace Framework.UI.baWinControls
{
    class baWinListCollection : baListCollection
    {
        /// <summary>
        /// The combo box's own collection object, held by reference, so every change made through
        /// this wrapper shows in the combo box at once.
        /// </summary>
        ComboBox.ObjectCollection Items;

        /// <summary>
        /// No null check: a null collection surfaces on the first member call as a
        /// NullReferenceException wrapped in baException.
        /// </summary>
        public baWinListCollection(ComboBox.ObjectCollection aListCollection)
        {
            Items = aListCollection;
        }

        public override int IndexOf(object value)
        {
            try
            {
                return Items.IndexOf(value);
            }
            catch (Exception ex)
            {

                // GetCurrentMethod passes this wrapper method, IndexOf, to baException along with
                // the inner exception; each member below does the same with its own method.
                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }
        }

        public override void Clear()
        {
            try
            {
                Items.Clear();
            }
            catch (Exception ex)
            {

                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }
        }

        public override bool Contains(object value)
        {
            try
            {
                return Items.Contains(value);
            }
            catch (Exception ex)
            {

                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }        
        }

        public override bool IsReadOnly
        {
            get 
            {
                try
                {
                    return Items.IsReadOnly;
                }
                catch (Exception ex)
                {

                    throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
                }
            }
        }

        public override void Remove(object value)
        {
            try
            {
                Items.Remove(value);
            }
            catch (Exception ex)
            {

                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }
        }

        public override void RemoveAt(int index)
        {
            try
            {
                // An index outside 0 to Count - 1 makes the combo box throw
                // ArgumentOutOfRangeException, which arrives wrapped like any other failure.
                Items.RemoveAt(index);
            }
            catch (Exception ex)
            {

                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }
        }

        /// <summary>
        /// Both accessors go through the same wrap; setting replaces the item at that index in the
        /// combo box.
        /// </summary>
        public override object this[int index]
        {
            get
            {
                try
                {
                    return Items[index];
                }
                catch (Exception ex)
                {

                    throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
                }
            }
            set
            {
                try
                {
                    Items[index] = value;
                }
                catch (Exception ex)
                {

                    throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
                }
            }
        }

        public override void Insert(int index, object value)
        {
            try
            {
                Items.Insert(index, value);
            }
            catch (Exception ex)
            {

                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }
        }

        public override void CopyTo(Array array, int index)
        {
            try
            {
                // The cast needs an object array or a reference-type array such as string[]; an
                // int[] fails with InvalidCastException before anything is copied, and that is
                // wrapped too.
                Items.CopyTo((object[])array, index);
            }
            catch (Exception ex)
            {

                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }
        }

        public override int Count
        {
            get
            {
                try
                {

                    return Items.Count;
                }
                catch (Exception ex)
                {

                    throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
                }
            }
        }

        /// <summary>
        /// Only creating the enumerator is guarded; an exception thrown later while iterating
        /// reaches the caller unwrapped.
        /// </summary>
        public override System.Collections.IEnumerator GetEnumerator()
        {
            try
            {
                return Items.GetEnumerator();
            }
            catch (Exception ex)
            {

                throw new baException(ex, System.Reflection.MethodBase.GetCurrentMethod()); 
            }
        }
    }
}
