/*
 * Abstract definition of one form cell, which InputForm turns into an InputFormCellField. Its
 * settings live in a private StateBag plus a lazily created CellStyle, saved together through
 * IStateManager as a two-slot array. Property setters raise the internal FieldChanged event when
 * they store a new value. InputForm calls Initialize to hand over the hosting control and then
 * InitializeCell to copy the spans onto the rendered cell. Subclasses add content and supply
 * CreateField, so that CloneField can make copies.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Debug=System.Diagnostics.Debug;

namespace OpenSource.Controls
{
	/// <summary>
	/// Summary description for InputFormCell.
	/// </summary>
	[ TypeConverter(typeof(ExpandableObjectConverter)) ]
    [ DefaultProperty("HeaderText") ]
    public abstract class InputFormCell : IStateManager, IDataSourceViewSchemaAccessor
    {
        //
        // State
        //
        private Style _cellStyle;
        /// <summary>
        /// This definition has its own StateBag rather than a control's; tracking starts only
        /// through TrackViewState.
        /// </summary>
        private StateBag _statebag;
        private bool _trackViewState;
        // A container for all control and fields which require the DataFormat.
        private Control _control;

        /// <summary>
        /// Kept only for IDataSourceViewSchemaAccessor, which stores and returns it.
        /// </summary>
        private object _dataSourceViewSchema;

        //
        // Abstract Members
        //

        protected abstract InputFormCell CreateField();

        /// <summary>
        /// Raised by OnFieldChanged with empty args whenever a setter stores a value.
        /// </summary>
        event EventHandler _fieldChanged;
        internal event EventHandler FieldChanged {
            add { _fieldChanged += value; }
            remove { _fieldChanged -= value; }
        }


        //
        // Properties and Ctor
        //

        protected InputFormCell() {
            // Each instance, including a clone, gets its own bag, so settings are never shared
            // between cells.
            _statebag = new StateBag();
            _dataSourceViewSchema = null;
        }

        [
         DefaultValue((string)null),
         Category("Styles"),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
         PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public Style CellStyle {
            get {
                // Created on first read; it starts tracking at once when this cell already tracks,
                // so later style changes reach the saved state.
                if (_cellStyle == null) {
                    _cellStyle = new Style();
                    if (IsTrackingViewState)
                        ((IStateManager)_cellStyle).TrackViewState();
                }
                return _cellStyle;
            }
        }

        internal Style ControlStyleInternal {
            get {
                // Returns the field without creating it, so callers get null for a cell whose
                // style was never read or loaded.
                return _cellStyle;
            }
        }


        protected Control Control {
            get {
                return _control;
            }
        }

        protected bool DesignMode {
            get {
                if (_control != null) {
                    return false;
                }
                return false;
            }
        }

        [
         DefaultValue(true),
         Description("SR.BaseRowField_InsertVisible"),
         Category("Behavior")
        ]
        public virtual bool InsertVisible {
            get {
                // An unset value reads as true.
                object insertVisible = ViewState["InsertVisible"];
                return((insertVisible != null) ? (bool)insertVisible : true);
            }
            set {
                object insertVisible = ViewState["InsertVisible"];
                // A value is stored and FieldChanged raised when nothing was stored yet or the
                // value differs, e.g. the first assignment of true stores it explicitly even
                // though the getter already returned true.
                if (insertVisible == null || value != (bool)insertVisible) {
                    ViewState["InsertVisible"] = value;
                    OnFieldChanged();
                }
            }
        }

        protected StateBag ViewState {
            get {
                return _statebag;
            }
        }

        [
         DefaultValue(true),
         Category("Behavior"),
         Description("SR.BaseRowField_Visible")

        ]
        public bool Visible {
            get {
                object visible = ViewState["Visible"];
                return((visible != null) ? (bool)visible : true);
            }
            set {
                object visible = ViewState["Visible"];
                if (visible == null || value != (bool)visible) {
                    ViewState["Visible"] = value;
                    OnFieldChanged();
                }
            }
        }


        [
         DefaultValue(true),
         Description("SR.BaseRowField_Visible"),
         Category("Behavior")
        ]
        public int ColSpan {
            get {
                object colSpan = ViewState["ColSpan"];
                // Unset spans read as 0, which a TableCell treats as no span attribute at all.
                return((colSpan != null) ? (int)colSpan : 0);
            }
            set {
                object colSpan = ViewState["ColSpan"];
                if (colSpan == null || value != (int)colSpan) {
                    ViewState["ColSpan"] = value;
                    OnFieldChanged();
                }
            }
        }


        [
         DefaultValue(true),
         Category("Behavior"),
         Description("SR.BaseRowField_Visible")

        ]
        public int RowSpan {
            get {
                object rowSpan = ViewState["RowSpan"];
                return((rowSpan != null) ? (int)rowSpan : 0);
            }
            set {
                object rowSpan = ViewState["RowSpan"];
                if (rowSpan == null || value != (int)rowSpan) {
                    ViewState["RowSpan"] = value;
                    OnFieldChanged();
                }
            }
        }



        //
        // Methods
        //

        protected internal InputFormCell CloneField() {
            // The subclass supplies an empty instance and CopyProperties fills it, so each
            // subclass that adds settings must copy them in its override.
            InputFormCell newField = CreateField();
            CopyProperties(newField);
            return newField;
        }

        protected virtual void CopyProperties(InputFormCell newField) {
            // Copying through the setters stores every value in the clone's bag, defaults
            // included, e.g. a default Visible of true becomes an explicit true.
            newField.CellStyle.CopyFrom(CellStyle);
            newField.InsertVisible = InsertVisible;
            newField.Visible = Visible;
            newField.ColSpan = ColSpan;
            newField.RowSpan = RowSpan;
        }

        /// <summary>
        /// The base implementation adds nothing to the dictionary.
        /// </summary>
        public virtual void ExtractValuesFromCell(IOrderedDictionary dictionary, DataControlFieldCell cell, DataControlRowState rowState, bool includeReadOnly) {

        }

        public virtual bool Initialize(Control control)
        {
            // Forwards with sortingEnabled false.
            return Initialize(false, control);
        }



        public virtual bool Initialize(bool sortingEnabled, Control control) {

            // Only records the hosting control and always reports false; the sortingEnabled
            // argument is not used.
            _control = control;
            return false;
        }

        /// <summary>
        /// Initialize the actual cell field
        /// </summary>
        public virtual void InitializeCell(InputFormCellField cell) {
            // Spans are copied each time a cell is initialized, so a later change to the
            // definition affects cells created after it.
            cell.RowSpan = RowSpan;
            cell.ColumnSpan = ColSpan;
        }

        protected bool IsTrackingViewState {
            get {
                return _trackViewState;
            }
        }

        protected virtual void LoadViewState(object savedState) {
            // Null means nothing was saved; otherwise slot 0 holds the bag and slot 1 the cell
            // style, matching SaveViewState.
            if (savedState != null) {
                // State is an array of view state then cell style.
                object[]  myState = (object[])savedState;

                if (myState[0] != null)
                    ((IStateManager)ViewState).LoadViewState(myState[0]);
                // Loading through the CellStyle getter creates the style first when it does not
                // exist yet.
                if (myState[1] != null)
                    ((IStateManager)CellStyle).LoadViewState(myState[1]);
            }
        }

        protected virtual void OnFieldChanged() {
            if (_fieldChanged != null)
            {
                _fieldChanged(this, EventArgs.Empty);
            }
        }



        protected virtual object SaveViewState() {
            object state = ((IStateManager)ViewState).SaveViewState();
            object cellStyleState = (_cellStyle != null) ? ((IStateManager)_cellStyle).SaveViewState() : null;

            // Nothing is saved when neither the bag nor the style has changes, so an untouched
            // cell adds no view state.
            if (state != null || cellStyleState != null)
                return new object[] {
                    state,
                    cellStyleState
                };

            return null;
        }

        internal void SetDirty() {
            // Marks every entry in the bag, and the style if it exists, so the next save writes
            // all settings and not only changed ones.
            _statebag.SetDirty(true);
            if (_cellStyle != null) _cellStyle.SetDirty();
        }

        public override string ToString() {
            string str = String.Empty;
            // Always falls back to the type name, e.g. "TemplateCell".
            return (str.Length > 0 ? str : GetType().Name);
        }



        protected virtual void TrackViewState() {
            // The flag is set before tracking starts; a style that does not exist yet starts
            // tracking later in its getter.
            _trackViewState = true;
            ((IStateManager)ViewState).TrackViewState();
            if (_cellStyle != null) ((IStateManager)_cellStyle).TrackViewState();
        }       

        public virtual void ValidateSupportsCallback() {
            // The base definition rejects callbacks; TemplateCell overrides this to accept them.
            throw new NotSupportedException(CustomString.GetString("SR.BaseRowField_CallbacksNotSupported"));
        }

        #region IStateManager

        /// <summary>
        /// The explicit interface members route to the protected virtual methods so subclasses can
        /// change state handling.
        /// </summary>
        bool IStateManager.IsTrackingViewState { get { return IsTrackingViewState; }}
        
        void IStateManager.LoadViewState(object state) { LoadViewState(state); }
       
        void IStateManager.TrackViewState() { TrackViewState(); }
        
        object IStateManager.SaveViewState() { return SaveViewState(); }        
        #endregion 


        object IDataSourceViewSchemaAccessor.DataSourceViewSchema {
            get {
                return _dataSourceViewSchema;
            }
            set {
                _dataSourceViewSchema = value;
            }
        }

    }
}
