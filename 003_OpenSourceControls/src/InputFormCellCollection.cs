/*
 * Keeps an ordered, view-state-aware list of InputFormCell objects and turns every change into one
 * FieldsChanged event. Inserts subscribe the collection to each cell's FieldChanged, and removals
 * or Clear unsubscribe it, so an edit to any member cell is reported as a change of the whole
 * collection. When view state is restored, StateManagedCollection rebuilds items through
 * GetKnownTypes and CreateKnownType, which must agree on type order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{

    public class InputFormCellCollection : StateManagedCollection
    {
        /// <summary>
        /// Order matters: CreateKnownType maps index 0 and 1 back to these types when
        /// view state is restored.
        /// </summary>
        private static readonly Type[] knownTypes = new Type[2] { typeof(InformationCell), typeof(TemplateCell) };
        /// <summary>
        /// Raised after any insert, remove or clear, and whenever a member cell raises
        /// FieldChanged.
        /// </summary>
        public event EventHandler FieldsChanged;

        [Browsable(false)]
        public InputFormCell this[int index]
        {
            get
            {
                // The 'as' cast yields null rather than throwing for a non-cell item, though
                // OnValidate keeps such items out.
                return ((IList)this)[index] as InputFormCell;
            }
        }

        public InputFormCellCollection()
        {
        }

        public void Add(InputFormCell field)
        {
            ((IList)this).Add(field);
        }

        /// <summary>
        /// Builds a copy by calling CloneField on each cell in order; adding each clone through Add
        /// subscribes the new collection to its FieldChanged.
        /// </summary>
        public InputFormCellCollection CloneFields()
        {
            InputFormCellCollection collection = new InputFormCellCollection();
            IEnumerator enumerator = GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    InputFormCell field = (InputFormCell)enumerator.Current;
                    collection.Add(field.CloneField());
                }
            }
            return collection;
        }

        public bool Contains(InputFormCell field)
        {
            return ((IList)this).Contains(field);
        }

        public void CopyTo(InputFormCell[] array, int index)
        {
            ((ICollection)this).CopyTo(array, index);
        }

        /// <summary>
        /// The index is a position in knownTypes: a saved item recorded with index 1 is rebuilt as
        /// an empty TemplateCell, and its saved state is then loaded into it.
        /// </summary>
        protected override object CreateKnownType(int index)
        {
            switch (index)
            {
                case 0:
                    return new InformationCell();
                case 1:
                    return new TemplateCell();
                default:
                    throw new ArgumentOutOfRangeException(CustomString.GetString("SR.InputFormCellCollection_InvalidTypeIndex"));
            }
        }

        protected override Type[] GetKnownTypes()
        {
            return knownTypes;
        }

        public int IndexOf(InputFormCell field)
        {
            return ((IList)this).IndexOf(field);
        }

        public void Insert(int index, InputFormCell field)
        {
            ((IList)this).Insert(index, field);
        }

        /// <summary>
        /// Clear does not pass through OnRemoveComplete, so handlers are detached here, before the
        /// items are dropped, so that cleared cells no longer report to this collection.
        /// </summary>
        protected override void OnClear()
        {
            foreach (InputFormCell cell in this)
                cell.FieldChanged -= new EventHandler(this.OnFieldChanged);
        }

        protected override void OnClearComplete()
        {
            OnFieldsChanged();
        }

        private void OnFieldChanged(object sender, EventArgs e)
        {
            OnFieldsChanged();
        }

        private void OnFieldsChanged()
        {
            if (this.FieldsChanged != null)
            {
                this.FieldsChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            InputFormCell cell = value as InputFormCell;
            if (cell != null)
            {
                cell.FieldChanged += new EventHandler(this.OnFieldChanged);
            }
            OnFieldsChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            InputFormCell cell = value as InputFormCell;
            if (cell != null)
            {
                cell.FieldChanged -= new EventHandler(this.OnFieldChanged);
            }
            OnFieldsChanged();
        }

        protected override void OnValidate(object o)
        {
            base.OnValidate(o);
            // Rejects anything that is not an InputFormCell, null included, since 'is' is false
            // for null.
            if (!(o is InputFormCell))
                throw new ArgumentException(CustomString.GetString("SR.InputFormCellCollection_InvalidType"));
        }
        public void RemoveAt(int index)
        {
            ((IList)this).RemoveAt(index);
        }

        public void Remove(InputFormCell field)
        {
            ((IList)this).Remove(field);
        }

        /// <summary>
        /// Called when the collection marks itself dirty, so each cell saves its full state rather
        /// than only tracked changes.
        /// </summary>
        protected override void SetDirtyObject(object o)
        {
            ((InputFormCell)o).SetDirty();
        }
    }
}
