/*
 * Abstract base for the input form's rows. It keeps simple settings in a StateBag and four lazily
 * created styles, and saves and restores them together as one view-state array. Each setter
 * compares against the stored value and raises FieldChanged only on a real change, and
 * InputFormRowCollection passes that on as a change of its own. TrackViewState, SaveViewState,
 * LoadViewState and SetDirty each walk the bag and then the item, header, footer and control
 * styles. Subclasses supply CreateField so CloneField can build a copy, and they may override
 * InitializeRow, ExtractValuesFromCell and ValidateSupportsCallback.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
    [DefaultProperty("HeaderText")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class InputFormRow : IStateManager, IDataSourceViewSchemaAccessor
    {
        /// <summary>
        /// Style fields stay null until first read through their public property; SaveViewState,
        /// TrackViewState and SetDirty skip the null ones, so unused styles add nothing to view
        /// state.
        /// </summary>
        private TableRowStyle _itemStyle;
        private TableRowStyle _headerStyle;
        private TableRowStyle _footerStyle;
        private Style _controlStyle;
        /// <summary>
        /// Created in the constructor and never replaced, so ViewState is never null.
        /// </summary>
        private StateBag _statebag;
        /// <summary>
        /// Set by TrackViewState; the style getters read it so that a style created afterwards
        /// starts tracking at once.
        /// </summary>
        private bool _trackViewState;
        private bool _sortingEnabled;
        /// <summary>
        /// The control handed to Initialize, exposed to subclasses through the Control property.
        /// </summary>
        private Control _control;
        /// <summary>
        /// Read and written only through the explicit IDataSourceViewSchemaAccessor property; it is
        /// not part of view state.
        /// </summary>
        private object _dataSourceViewSchema;


        [DefaultValue("")]
        [Localizable(true)]
        [Category("Accessibility")]
        public virtual string AccessibleHeaderText
        {
            get
            {
                // A missing key means the property was never set, so the default empty string is
                // returned.
                object obj = this.ViewState["AccessibleHeaderText"];
                if (obj != null)
                    return (string)obj;
                return string.Empty;
            }
            set
            {
                // Equal values return early, so FieldChanged fires only on a real change;
                // assigning "" before anything is stored still counts as a change, because
                // Equals("", null) is false.
                if (object.Equals(value, this.ViewState["AccessibleHeaderText"]))
                    return;
                this.ViewState["AccessibleHeaderText"] = value;
                this.OnFieldChanged();
            }
        }

        [DefaultValue(null)]
        [Category("Styles")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public Style ControlStyle
        {
            get
            {
                // Created on first use; if tracking has already begun, the new style must track
                // too, or SaveViewState would miss its changes.
                if (this._controlStyle == null)
                {
                    this._controlStyle = new Style();
                    if (this.IsTrackingViewState)
                        ((IStateManager)this._controlStyle).TrackViewState();
                }
                return this._controlStyle;
            }
        }

        /// <summary>
        /// Returns the field without creating a style, so callers can test whether one exists.
        /// </summary>
        internal Style ControlStyleInternal
        {
            get
            {
                return this._controlStyle;
            }
        }

        protected Control Control
        {
            get
            {
                return this._control;
            }
        }

        protected bool DesignMode
        {
            get
            {
                if (this._control != null)
                    return false;
                return false;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(null)]
        [Description("SR.BaseRowField_FooterStyle")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Category("Styles")]
        public TableRowStyle FooterStyle
        {
            get
            {
                if (this._footerStyle == null)
                {
                    this._footerStyle = new TableRowStyle();
                    if (this.IsTrackingViewState)
                        ((IStateManager)this._footerStyle).TrackViewState();
                }
                return this._footerStyle;
            }
        }

        internal TableRowStyle FooterStyleInternal
        {
            get
            {
                return this._footerStyle;
            }
        }

        [Description("SR.BaseRowField_FooterText")]
        [DefaultValue("")]
        [Localizable(true)]
        [Category("Appearance")]
        public virtual string FooterText
        {
            get
            {
                object obj = this.ViewState["FooterText"];
                if (obj != null)
                    return (string)obj;
                return string.Empty;
            }
            set
            {
                if (object.Equals(value, this.ViewState["FooterText"]))
                    return;
                this.ViewState["FooterText"] = value;
                this.OnFieldChanged();
            }
        }

        [Category("Appearance")]
        [Description("SR.BaseRowField_HeaderImageUrl")]
        [DefaultValue("")]
        [UrlProperty]
        public virtual string HeaderImageUrl
        {
            get
            {
                object obj = this.ViewState["HeaderImageUrl"];
                if (obj != null)
                    return (string)obj;
                return string.Empty;
            }
            set
            {
                if (object.Equals(value, this.ViewState["HeaderImageUrl"]))
                    return;
                this.ViewState["HeaderImageUrl"] = value;
                this.OnFieldChanged();
            }
        }

        [Description("SR.BaseRowField_HeaderStyle")]
        [Category("Styles")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableRowStyle HeaderStyle
        {
            get
            {
                if (this._headerStyle == null)
                {
                    this._headerStyle = new TableRowStyle();
                    if (this.IsTrackingViewState)
                        ((IStateManager)this._headerStyle).TrackViewState();
                }
                return this._headerStyle;
            }
        }

        internal TableRowStyle HeaderStyleInternal
        {
            get
            {
                return this._headerStyle;
            }
        }

        [Description("SR.BaseRowField_HeaderText")]
        [DefaultValue("")]
        [Category("Appearance")]
        [Localizable(true)]
        public virtual string HeaderText
        {
            get
            {
                object obj = this.ViewState["HeaderText"];
                if (obj != null)
                    return (string)obj;
                return string.Empty;
            }
            set
            {
                if (object.Equals(value, this.ViewState["HeaderText"]))
                    return;
                this.ViewState["HeaderText"] = value;
                this.OnFieldChanged();
            }
        }

        [Description("SR.BaseRowField_InsertVisible")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public virtual bool InsertVisible
        {
            get
            {
                // An absent value means the default, true.
                object obj = this.ViewState["InsertVisible"];
                if (obj != null)
                    return (bool)obj;
                return true;
            }
            set
            {
                // Only an existing equal value short-circuits: setting true while nothing is
                // stored still writes true and raises FieldChanged, even though true is already
                // the default.
                object obj = this.ViewState["InsertVisible"];
                if (obj != null && value == (bool)obj)
                    return;
                this.ViewState["InsertVisible"] = value;
                this.OnFieldChanged();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(null)]
        [Category("Styles")]
        [Description("SR.BaseRowField_ItemStyle")]
        public TableRowStyle ItemStyle
        {
            get
            {
                if (this._itemStyle == null)
                {
                    this._itemStyle = new TableRowStyle();
                    if (this.IsTrackingViewState)
                        ((IStateManager)this._itemStyle).TrackViewState();
                }
                return this._itemStyle;
            }
        }

        internal TableRowStyle ItemStyleInternal
        {
            get
            {
                return this._itemStyle;
            }
        }

        [Description("SR.BaseRowField_ShowHeader")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public virtual bool ShowHeader
        {
            get
            {
                object obj = this.ViewState["ShowHeader"];
                if (obj != null)
                    return (bool)obj;
                return true;
            }
            set
            {
                object obj = this.ViewState["ShowHeader"];
                if (obj != null && (bool)obj == value)
                    return;
                this.ViewState["ShowHeader"] = value;
                this.OnFieldChanged();
            }
        }

        [Category("Behavior")]
        [Description("SR.BaseRowField_SortExpression")]
        [DefaultValue("")]
        public virtual string SortExpression
        {
            get
            {
                object obj = this.ViewState["SortExpression"];
                if (obj != null)
                    return (string)obj;
                return string.Empty;
            }
            set
            {
                if (object.Equals(value, this.ViewState["SortExpression"]))
                    return;
                this.ViewState["SortExpression"] = value;
                this.OnFieldChanged();
            }
        }

        protected StateBag ViewState
        {
            get
            {
                return this._statebag;
            }
        }

        [Category("Behavior")]
        [Description("SR.BaseRowField_Visible")]
        [DefaultValue(true)]
        public bool Visible
        {
            get
            {
                object obj = this.ViewState["Visible"];
                if (obj != null)
                    return (bool)obj;
                return true;
            }
            set
            {
                object obj = this.ViewState["Visible"];
                if (obj != null && value == (bool)obj)
                    return;
                this.ViewState["Visible"] = value;
                this.OnFieldChanged();
            }
        }

        [MergableProperty(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(null)]
        [Category("Default")]
        [Description("DataControls_Columns")]
        public virtual InputFormCellCollection Cells
        {
            // Created on first access; this row's view-state methods do not save or restore the
            // cell collection, and CopyProperties does not copy it.
            get
            {
                if (this._cellCollection == null)
                {
                    this._cellCollection = new InputFormCellCollection();
                }
                return this._cellCollection;
            }
        }

        private InputFormCellCollection _cellCollection;

        /// <summary>
        /// Raised by OnFieldChanged; InputFormRowCollection subscribes while the row is a member.
        /// </summary>
        internal event EventHandler FieldChanged;

        #region IStateManager members
        /// <summary>
        /// The explicit IStateManager members forward to the protected virtual methods, so callers
        /// working through IStateManager, such as the row collection, reach any subclass overrides.
        /// </summary>
        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return this.IsTrackingViewState;
            }
        }

        void IStateManager.LoadViewState(object state)
        {
            this.LoadViewState(state);
        }

        void IStateManager.TrackViewState()
        {
            this.TrackViewState();
        }

        object IStateManager.SaveViewState()
        {
            return this.SaveViewState();
        }
        #endregion
        #region DataSourceViewSchemaAccessor members
        object IDataSourceViewSchemaAccessor.DataSourceViewSchema
        {
            get
            {
                return this._dataSourceViewSchema;
            }
            set
            {
                this._dataSourceViewSchema = value;
            }
        }
        #endregion
        /// <summary>
        /// ViewState is created here so the property getters can index it immediately.
        /// </summary>
        protected InputFormRow()
        {
            this._statebag = new StateBag();
            this._dataSourceViewSchema = null;
        }

        /// <summary>
        /// Must return a new instance of the concrete type; CloneField relies on it for a blank row
        /// to copy into.
        /// </summary>
        protected abstract InputFormRow CreateField();

        /// <summary>
        /// Runs two steps in order: CreateField supplies the blank instance, then CopyProperties
        /// fills it, so subclasses can add their own data by overriding CopyProperties.
        /// </summary>
        protected internal InputFormRow CloneField()
        {
            InputFormRow newField = this.CreateField();
            this.CopyProperties(newField);
            return newField;
        }

        /// <summary>
        /// Values go through the new row's setters. Because its bag starts empty, every value is
        /// stored there, defaults included, and each one raises that row's FieldChanged. Styles are
        /// copied with Style.CopyFrom, and reading the style properties on this row creates any
        /// that were still null.
        /// </summary>
        protected virtual void CopyProperties(InputFormRow newField)
        {
            newField.AccessibleHeaderText = this.AccessibleHeaderText;
            newField.ControlStyle.CopyFrom(this.ControlStyle);
            newField.FooterStyle.CopyFrom(this.FooterStyle);
            newField.HeaderStyle.CopyFrom(this.HeaderStyle);
            newField.ItemStyle.CopyFrom(this.ItemStyle);
            newField.FooterText = this.FooterText;
            newField.HeaderImageUrl = this.HeaderImageUrl;
            newField.HeaderText = this.HeaderText;
            newField.InsertVisible = this.InsertVisible;
            newField.ShowHeader = this.ShowHeader;
            newField.SortExpression = this.SortExpression;
            newField.Visible = this.Visible;
        }

        /// <summary>
        /// A no-op in the base class.
        /// </summary>
        public virtual void ExtractValuesFromCell(IOrderedDictionary dictionary, DataControlFieldCell cell, DataControlRowState rowState, bool includeReadOnly)
        {
        }

        /// <summary>
        /// Keeps both arguments and returns false.
        /// </summary>
        public virtual bool Initialize(bool sortingEnabled, Control control)
        {
            this._sortingEnabled = sortingEnabled;
            this._control = control;
            return false;
        }

        /// <summary>
        /// A no-op here; TemplateRow overrides it to instantiate its template into the cell after
        /// calling this base version.
        /// </summary>
        public virtual void InitializeRow(DataControlFieldCell cell, DataControlCellType cellType, DataControlRowState rowState, int rowIndex)
        {
        }

        protected bool IsTrackingViewState
        {
            get
            {
                return this._trackViewState;
            }
        }

        /// <summary>
        /// Expects the array built by SaveViewState, in the order bag, item, header, footer,
        /// control style, and skips null slots. Reading the style properties creates each style
        /// whose slot holds data. The length check also accepts a four-element array, which leaves
        /// ControlStyle untouched.
        /// </summary>
        protected virtual void LoadViewState(object savedState)
        {
            if (savedState == null)
                return;
            object[] state = (object[])savedState;
            if (state[0] != null)
                ((IStateManager)this.ViewState).LoadViewState(state[0]);
            if (state[1] != null)
                ((IStateManager)this.ItemStyle).LoadViewState(state[1]);
            if (state[2] != null)
                ((IStateManager)this.HeaderStyle).LoadViewState(state[2]);
            if (state[3] != null)
                ((IStateManager)this.FooterStyle).LoadViewState(state[3]);
            if (state.Length > 4 && state[4] != null)
                ((IStateManager)this.ControlStyle).LoadViewState(state[4]);
        }

        protected virtual void OnFieldChanged()
        {
            if (this.FieldChanged == null)
                return;
            this.FieldChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null when neither the bag nor any style has state to save, so an untouched row
        /// adds nothing; otherwise it returns a five-element array in the fixed order that
        /// LoadViewState reads. Styles that are still null save as null and are not created.
        /// </summary>
        protected virtual object SaveViewState()
        {
            object state = ((IStateManager)this.ViewState).SaveViewState();
            object itemStyleState = this._itemStyle != null ? ((IStateManager)this._itemStyle).SaveViewState() : null;
            object headerStyleState = this._headerStyle != null ? ((IStateManager)this._headerStyle).SaveViewState() : null;
            object footerStyleState = this._footerStyle != null ? ((IStateManager)this._footerStyle).SaveViewState() : null;
            object controlStyleState = this._controlStyle != null ? ((IStateManager)this._controlStyle).SaveViewState() : null;
            if (state == null && itemStyleState == null && (headerStyleState == null && footerStyleState == null) && controlStyleState == null)
                return null;
            return new object[5] { state, itemStyleState, headerStyleState, footerStyleState, controlStyleState };
        }

        /// <summary>
        /// Marks the bag and every existing style dirty so that the next SaveViewState writes all
        /// of their values, not only the changes made since tracking began;
        /// InputFormRowCollection.SetDirtyObject calls it.
        /// </summary>
        internal void SetDirty()
        {
            this._statebag.SetDirty(true);
            if (this._itemStyle != null)
                this._itemStyle.SetDirty();
            if (this._headerStyle != null)
                this._headerStyle.SetDirty();
            if (this._footerStyle != null)
                this._footerStyle.SetDirty();
            if (this._controlStyle == null)
                return;
            this._controlStyle.SetDirty();
        }

        /// <summary>
        /// Returns the trimmed header text, or the type name when that is empty; for example, a
        /// HeaderText of "  " on a TemplateRow gives "TemplateRow".
        /// </summary>
        public override string ToString()
        {
            string str = this.HeaderText.Trim();
            if (str.Length <= 0)
                return this.GetType().Name;
            return str;
        }

        /// <summary>
        /// The flag is set first so that styles created later by their getters also begin tracking;
        /// styles that already exist are told to track here.
        /// </summary>
        protected virtual void TrackViewState()
        {
            this._trackViewState = true;
            ((IStateManager)this.ViewState).TrackViewState();
            if (this._itemStyle != null)
                ((IStateManager)this._itemStyle).TrackViewState();
            if (this._headerStyle != null)
                ((IStateManager)this._headerStyle).TrackViewState();
            if (this._footerStyle != null)
                ((IStateManager)this._footerStyle).TrackViewState();
            if (this._controlStyle == null)
                return;
            ((IStateManager)this._controlStyle).TrackViewState();
        }

        /// <summary>
        /// The base class rejects callbacks by throwing NotSupportedException; TemplateRow
        /// overrides this with a no-op.
        /// </summary>
        public virtual void ValidateSupportsCallback()
        {
            throw new NotSupportedException(CustomString.GetString("SR.BaseRowField_CallbacksNotSupported"));
        }
    }
}
