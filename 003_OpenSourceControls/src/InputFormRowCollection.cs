/*
 * Keeps an ordered, view-state-aware list of InputFormRow objects. Each inserted row has its
 * FieldChanged event routed to this collection, and removal detaches it, so a property change on a
 * member row and any insert, remove or clear all end in OnFieldsChanged. View state is restored
 * through GetKnownTypes and CreateKnownType, whose type orders must match. The internal
 * SaveViewState and TrackViewState wrappers let code in this assembly reach the explicit
 * IStateManager members.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Runtime;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace OpenSource.Controls
{

    public class InputFormRowCollection : StateManagedCollection
    {
        /// <summary>
        /// Position matters: indices 0 and 1 here are the indices CreateKnownType receives on
        /// restore.
        /// </summary>
        private static readonly Type[] knownTypes = new Type[]
    {
      typeof (InformationRow),
      typeof (TemplateRow)
    };
        private EventHandler FieldsChanged;

        [Browsable(false)]
        public InputFormRow this[int index]
        {
            get
            {
                // The 'as' cast yields null for a non-row item instead of throwing; OnValidate
                // keeps such items out.
                return ((IList)this)[index] as InputFormRow;
            }
        }

        [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        public InputFormRowCollection()
        {
        }

        public void Add(InputFormRow field)
        {
            ((IList)this).Add(field);
        }

        /// <summary>
        /// Copies each row with CloneField, in order; Add then hooks every clone to the new
        /// collection.
        /// </summary>
        public InputFormRowCollection CloneFields()
        {
            InputFormRowCollection fields = new InputFormRowCollection();
            IEnumerator enumerator = this.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    InputFormRow field = (InputFormRow)enumerator.Current;
                    fields.Add(field.CloneField());
                }
            }
            return fields;
        }

        public bool Contains(InputFormRow field)
        {
            return ((IList)this).Contains(field);
        }

        public void CopyTo(InputFormRow[] array, int index)
        {
            ((ICollection)this).CopyTo(array, index);
        }

        /// <summary>
        /// Rebuilds a saved item from its knownTypes index; for example, 0 gives a blank
        /// InformationRow, which then receives its saved state. Any other index throws.
        /// </summary>
        protected override object CreateKnownType(int index)
        {
            switch (index)
            {
                case 0:
                    return new InformationRow();
                case 1:
                    return new TemplateRow();
                default:
                    throw new ArgumentOutOfRangeException(CustomString.GetString("InputFormRowCollection_InvalidTypeIndex"));
            }
        }

        protected override Type[] GetKnownTypes()
        {
            return knownTypes;
        }

        public int IndexOf(InputFormRow field)
        {
            return ((IList)this).IndexOf(field);
        }

        public void Insert(int index, InputFormRow field)
        {
            ((IList)this).Insert(index, field);
        }

        [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        protected override void OnClearComplete()
        {
            this.OnFieldsChanged();
        }

        private void OnFieldsChanged()
        {
            if (this.FieldsChanged == null)
                return;
            this.FieldsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subscribing here rather than in Add also covers rows added through Insert.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            InputFormRow inputFormRow = value as InputFormRow;
            if (inputFormRow != null)
                inputFormRow.FieldChanged += new EventHandler(this.OnFieldChanged);
            this.OnFieldsChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            InputFormRow inputFormRow = value as InputFormRow;
            if (inputFormRow != null)
                inputFormRow.FieldChanged -= new EventHandler(this.OnFieldChanged);
            this.OnFieldsChanged();
        }

        /// <summary>
        /// Anything other than an InputFormRow, null included, is rejected with ArgumentException
        /// after the base check.
        /// </summary>
        protected override void OnValidate(object o)
        {
            base.OnValidate(o);
            if (!(o is InputFormRow))
                throw new ArgumentException(CustomString.GetString("InputFormRowCollection_InvalidType"));
        }

        public void RemoveAt(int index)
        {
            ((IList)this).RemoveAt(index);
        }

        public void Remove(InputFormRow field)
        {
            ((IList)this).Remove(field);
        }

        /// <summary>
        /// Invoked when the collection marks itself dirty, so each row then saves its complete
        /// state.
        /// </summary>
        protected override void SetDirtyObject(object o)
        {
            ((InputFormRow)o).SetDirty();
        }

        private void OnFieldChanged(object sender, EventArgs e)
        {
            this.OnFieldsChanged();
        }

        /// <summary>
        /// The IStateManager members are explicit on the base class, so these wrappers are how code
        /// in this assembly saves the collection and starts it tracking.
        /// </summary>
        internal object SaveViewState()
        {
            return ((IStateManager)this).SaveViewState();
        }

        internal void TrackViewState()
        {
            ((IStateManager)this).TrackViewState();
        }
    }
}
