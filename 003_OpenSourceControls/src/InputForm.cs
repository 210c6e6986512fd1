/*
 * Builds a server-side form as a table. CreateChildControls makes one row per data source item and
 * then one row per declared InputFormRow. Each declared cell becomes an InputFormCellField, set up
 * by its InputFormCell and announced through CellCreating and CellCreated. Rendering first runs
 * PrepareControlHierarchy, which copies the form's attributes and style onto the table, alternates
 * the row styles and pushes each cell definition's style onto the web controls inside it. Commands
 * bubbled up from cells arrive in OnBubbleEvent, which raises CellCommand and, for a Select
 * command, RowChanged. View state packs the base state, both row styles and the Rows collection
 * into one four-slot array.
 */
using System;
using System.Collections;
using System.Data;
using System.Security;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.Web.Util;
using System.Text;

namespace OpenSource.Controls
{
	/// <summary>
	/// A form of declared rows of cells, and of a row for each item of its data source.
	/// </summary>
	[
	DefaultProperty("Text"),
	ToolboxData("<{0}:InputForm runat=server></{0}:InputForm>"),
	]
    public class InputForm : CompositeDataBoundControl, IPostBackContainer
    {
        /// <summary>
        /// Static keys into the control's Events list, one object per event, so handlers added for
        /// one event are never returned for another.
        /// </summary>
        private static readonly object EventCellCreating = new object();
        private static readonly object EventCellCreated = new object();
        private static readonly object EventCellCommand = new object();
        private static readonly object EventRowCreated = new object();
        private static readonly object EventRowChanged = new object();

		/// <summary>
		/// The two styles and the collection below stay null until their property getters first
		/// run; SaveViewState relies on that to store null slots for parts never touched.
		/// </summary>
		private TableRowStyle _rowStyle;
		private TableRowStyle _alternateRowStyle;
		private InputFormRowCollection _rowCollection;
        /// <summary>
        /// Collects every row field that CreateChildControls creates, data rows first and declared
        /// rows after; nothing in this class reads it back or removes from it.
        /// </summary>
        private System.Collections.ArrayList _rowsArray = new ArrayList();

        public InputForm()
        {
        }

		/// <summary>
		/// The text rendered on the form.
		/// </summary>
		[
            Category("Appearance"),
            Bindable(true),
            Localizable(true),
            DefaultValue(""),
		]
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                // An unset Text reads as a bracketed name built from the ID, e.g. ID "form1" gives
                // "[OpenSource.Controls.form1]".
                return (s == null) ? "[OpenSource.Controls." + this.ID + "]" : s;
            }
            set
            {
                ViewState["Text"] = value;
            }
        }


        [
        Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("View_RowStyle"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public TableRowStyle TableRowStyle
        {
            get
            {
                // Created on first read; if the control already tracks view state, the new style
                // starts tracking at once so later changes to it are saved.
                if (_rowStyle == null)
                {
                    _rowStyle = new TableRowStyle();
                    if (IsTrackingViewState)
                        ((IStateManager)_rowStyle).TrackViewState();
                }
                return _rowStyle;
            }
        }

        [
        Category("Styles"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("View_RowStyle"),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public TableRowStyle AlternateTableRowStyle
        {
            get
            {
                // Same lazy creation as TableRowStyle; when it is never created,
                // PrepareControlHierarchy uses a copy of the row style for odd rows instead.
                if (_alternateRowStyle == null)
                {
                    _alternateRowStyle = new TableRowStyle();
                    if (IsTrackingViewState)
                        ((IStateManager)_alternateRowStyle).TrackViewState();
                }
                return _alternateRowStyle;
            }
        }



        [
        Category("Default"),
        MergableProperty(false),
        DefaultValue((string)null),
        Description("DataControls_Columns"),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public InputFormRowCollection Rows
        {
            get
            {
                // Lazy like the styles; tracking matters here because the collection's own state
                // is saved into slot 3 of this control's view state.
                if (_rowCollection == null)
                {
                    _rowCollection = new InputFormRowCollection();
                    if (IsTrackingViewState)
                        _rowCollection.TrackViewState();
                }
                return _rowCollection;
            }
        }



        [
        Category("Behavior"),
        DefaultValue(true),
        Description("DataControls_AutoGenerateColumns")
        ]
        public virtual bool AutoGenerateRows
        {
            get 
            {
                // Stored under the key "AutoGenerateColumns"; an unset value reads as true.
                object o = ViewState["AutoGenerateColumns"];
                if (o != null)
                    return (bool)o;
                return true;
            } 
            set
            {
                // Assigning the current value returns early, so view state is not written and no
                // rebinding is requested.
                if (value == AutoGenerateRows)
                    return;

                ViewState["AutoGenerateColumns"] = value;
                // Before initialization only the stored value changes; afterwards
                // RequiresDataBinding asks the data-bound base to bind again so the child controls
                // are rebuilt.
                if (!Initialized)
                    return;
                RequiresDataBinding = true;
            }
        }

        [Category("Action"), Description("DataControls_OnRowCreated")]
        public event InputFormRowEventHandler RowCreated
        {
            add
            {
                // Handlers are kept in the Events list under the static key; the matching On
                // method reads them back from there.
                Events.AddHandler(EventRowCreated, value);
            }
            remove
            {
                Events.RemoveHandler(EventRowCreated, value);
            }
        }

        [Category("Action"), Description("Raised when the SelectedIndex property has changed.")]
        public event InputFormRowChangedEventHandler RowChanged
        {
            add
            {
                Events.AddHandler(EventRowChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventRowChanged, value);
            }
        }

        [Category("Action"), Description("DataControls_OnCellCreating")]
        public event InputFormCellEventHandler CellCreating
        {
            add
            {
                Events.AddHandler(EventCellCreating, value);
            }
            remove
            {
                Events.RemoveHandler(EventCellCreating, value);
            }
        }

        [Category("Action"), Description("DataControls_OnCellCreated")]
        public event InputFormCellEventHandler CellCreated
        {
            add
            {
                Events.AddHandler(EventCellCreated, value);
            }
            remove
            {
                Events.RemoveHandler(EventCellCreated, value);
            }
        }

        [Category("Action"), Description("DataControls_OnCellCreated")]
        public event InputFormCellCommandEventHandler CellCommand
        {
            add
            {
                Events.AddHandler(EventCellCommand, value);
            }
            remove
            {
                Events.RemoveHandler(EventCellCommand, value);
            }
        }

        protected virtual void OnCellCreating(InputFormCellEventArgs e) {   
            // Each On method looks up the delegate under its key and calls it with this form as
            // sender; with no handler attached nothing happens.
            InputFormCellEventHandler method = (InputFormCellEventHandler)Events[EventCellCreating];
            if (method != null) method(this, e);
        }

        protected virtual void OnCellCreated(InputFormCellEventArgs e)
        {
            InputFormCellEventHandler method = (InputFormCellEventHandler)Events[EventCellCreated];
            if (method != null) method(this, e);
        }

        protected virtual void OnCellCommand(InputFormCellCommandEventArgs e)
        {
            InputFormCellCommandEventHandler method = (InputFormCellCommandEventHandler)Events[EventCellCommand];
            if (method != null) method(this, e);
        }

        protected virtual void OnRowCreated(InputFormRowEventArgs e) {
            InputFormRowEventHandler method = (InputFormRowEventHandler)Events[EventRowCreated];
            if (method != null) method(this, e);
        }

        protected virtual void OnRowChanged(InputFormRowChangedEventArgs e)
        {
            InputFormRowChangedEventHandler method = (InputFormRowChangedEventHandler)Events[EventRowChanged];
            if (method != null) method(this, e);
        }

        protected override object SaveViewState()
        {
            // Slot order is base state, row style, alternate style, then Rows, and LoadViewState
            // reads the same indices, so both methods must change together.
            object baseState = base.SaveViewState();
            object rowStyleState = (_rowStyle != null) ? ((IStateManager)_rowStyle).SaveViewState() : null;
            object altRowStyleState = (_alternateRowStyle != null) ? ((IStateManager)_alternateRowStyle).SaveViewState() : null;
            object rowCollectionState = (_rowCollection != null) ? _rowCollection.SaveViewState() : null;

            object[] state = new object[4];

            state[0] = baseState;
            state[1] = rowStyleState;
            state[2] = altRowStyleState;
            state[3] = rowCollectionState;

            return state;

        }

        protected override void LoadViewState(object savedState)
        {
            // A null saved state means nothing was stored, and every setting keeps its current
            // value.
            if (savedState != null)
            {
                object[] state = (object[])savedState;

                base.LoadViewState(state[0]);
                // Loading goes through the property getters, which create a missing style or
                // collection first, so saved state is not dropped because of lazy creation.
                if (state[1] != null) TableRowStyle.LoadViewState(state[1]);
                if (state[2] != null) AlternateTableRowStyle.LoadViewState(state[2]);
                if (state[3] != null) ((IStateManager)Rows).LoadViewState(state[3]);
            }
        }

        protected override void TrackViewState()
        {
            // Only styles that already exist are switched to tracking here; a style created later
            // starts tracking in its getter.
            base.TrackViewState();
            if (_rowStyle != null) _rowStyle.TrackViewState();
            if (_alternateRowStyle != null) _alternateRowStyle.TrackViewState();
        }

	protected override object SaveControlState() {
        	return base.SaveControlState();
    	}

    	protected override void LoadControlState(object savedState) {
        	base.LoadControlState(savedState);
    	}


        public override void DataBind()
        {
            base.DataBind();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The overridden Render passes false, so this path writes the table without a
            // surrounding div.
            Render(writer, false);
        }




    private void Render(HtmlTextWriter writer, bool renderPanel) {
        if (Page != null) {
            // VerifyRenderingInServerForm throws when the form is not placed inside a server-side
            // form tag.
            Page.VerifyRenderingInServerForm(this);
        }

        // Styles are applied just before writing, so they also reach rows and controls that were
        // created during binding or rebuilt on postback.
        PrepareControlHierarchy();

        if (renderPanel) {
            string clientId = ClientID;
            // DetermineRenderClientScript returns true, so when a panel is rendered its div always
            // gets an id.
            if (DetermineRenderClientScript()) {
                if (clientId == null) {
                    throw new HttpException(CustomString.GetString("GridView_MustBeParented"));
                }
                // The id wraps the client id in fixed text, e.g. ClientID "form1" gives
                // "__gvform1__div"; the capacity adds the 9 characters of the two fixed parts.
                StringBuilder strBuilder = new StringBuilder("__gv", clientId.Length + 9);
                strBuilder.Append(clientId);
                strBuilder.Append("__div");
                writer.AddAttribute(HtmlTextWriterAttribute.Id, strBuilder.ToString(), true);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
        }
        RenderContents(writer);
        if (renderPanel) {
            writer.RenderEndTag();
        }

    }





    protected internal virtual void PrepareControlHierarchy() {
        // Before child controls exist there is no table to style.
        if (Controls.Count == 0) {
            return;
        }

        bool controlStyleCreated = ControlStyleCreated;
        // The first control in the hierarchy is the table. Overwrite
        // the attributes collection with that of the control state.
        Table gridTable = (Table)Controls[0];
        // Attributes and base properties set on the form itself are carried over to the table that
        // is actually rendered.
        gridTable.CopyBaseAttributes(this);

        // The form's own style is used only when it was created and has something set; otherwise
        // the table gets grid lines on both axes and no cell spacing.
        if (controlStyleCreated && !ControlStyle.IsEmpty) {
            gridTable.ApplyStyle(ControlStyle);
        }
        else {
            // if we don't have any style info, we'll set some defaults.
            gridTable.GridLines = GridLines.Both;
            gridTable.CellSpacing = 0;
        }

        TableRowCollection rows = gridTable.Rows;

        TableRowStyle rowstyle = _rowStyle;
        TableRowStyle alternaterowstyle = new TableRowStyle();
        // Without an alternate style, odd rows get a copy of the row style so all rows look alike;
        // with one it is used as is; when neither exists both are null.
        if (_alternateRowStyle == null && rowstyle != null) {
            alternaterowstyle.CopyFrom(rowstyle);
        } else {
            alternaterowstyle = _alternateRowStyle;
        }

        int rowIndex = 0;


        // Every table row is cast to InputFormRowField, so a row of any other type would throw
        // InvalidCastException; rows 0, 2, 4 get the row style and rows 1, 3, 5 the alternate.
        foreach (InputFormRowField field in rows) {
            // prepare the row
            if (rowIndex % 2 == 0) {
                field.MergeStyle(rowstyle);
            } else {
                field.MergeStyle(alternaterowstyle);
            }

            // Iterate through the cells, and apply the styles to any InputFormCellField
            foreach (TableCell cell in field.Cells) {
                // skip any cells not InputFormCellField
                InputFormCellField cellField = cell as InputFormCellField;
                if (cellField == null) continue;

                InputFormCell containingInputFormCell = cellField.ContainingField;
                if (containingInputFormCell == null) continue;

                // check visibility
                if (!containingInputFormCell.Visible) {
                    // A hidden definition leaves its cell in the table but marks it not to render.
                    cell.Visible = false;
                    continue;
                }

                // Apply control styles
                foreach (Control control in cell.Controls) {
                    WebControl webControl = control as WebControl;
                    // ControlStyleInternal is the definition's CellStyle field and is null until
                    // CellStyle is read or loaded; only web controls sitting directly in the cell
                    // get it, while nested controls and literals are left alone.
                    Style controlStyle = containingInputFormCell.ControlStyleInternal;

                    if (webControl != null && controlStyle != null && !controlStyle.IsEmpty) {
                        // This sets any default styles. These defaults are set-able and can
                        // be overridden by the user. 
                        webControl.ControlStyle.CopyFrom(controlStyle);
                    }
                }
            }
            // The index counts every row, including rows whose cells were all skipped, so the
            // alternation follows table position.
            rowIndex++;
        }
    }


    private bool DetermineRenderClientScript() {

			// Always true, so the panel branch of Render always writes an id.
			return true;

    }

    /// <summary>
    /// Creates the child controls of the form.
    /// </summary>
    protected override int CreateChildControls(IEnumerable dataSource, bool dataBinding)
    {
        // While binding, a missing data source view or a data source that is not an ICollection
        // stops creation with an HttpException; CustomString turns the message key into the
        // message text unchanged.
        if(dataBinding){
               DataSourceView view = GetData();
            if (view == null) {
                throw new HttpException(CustomString.GetString("DataBoundControl_NullView", ID));
            }
            else {
                ICollection dataList = dataSource as ICollection;
                if (dataList == null) {
                    throw new HttpException(CustomString.GetString("DataBoundControl_NeedICollectionOrTotalRowCount", GetType().Name));
                }
            }
        }

        IEnumerator enumerator = null;

        enumerator = dataSource.GetEnumerator();

        ICollection ds_collection = dataSource as ICollection;
        // This collection check applies whether or not the form is binding.
        if (ds_collection == null)
            throw new HttpException(CustomString.GetString("DataControls_DataSourceMustBeCollectionWhenNotDataBinding"));

        //  The table must be created regardless wether there is data or not.
        Table table = CreateChildTable();
        // The table is added to the form before any row is created, so each row is already inside
        // the form's control tree when it binds.
        Controls.Add(table);

        TableRowCollection rows = table.Rows;

        if (dataSource == null) {
            Controls.Clear();
            return 0;
        }
        int itemCount = 0;
            // For three data items this creates rows 0, 1 and 2 and the method returns 3.
            for(; enumerator.MoveNext() ; ){

                object row = enumerator.Current;
                // One row per data item, with the item's index as row index and data source index.
                _rowsArray.Add(CreateRow(itemCount, itemCount, true, row, rows));
                itemCount++;
            }

            // Declared rows are added after the data rows, when the Rows collection has been read.
            if (_rowCollection != null) {
                // Every declared row gets row index 1, whatever its position in the collection.
                foreach (InputFormRow row in _rowCollection)
                    _rowsArray.Add(CreateRow(1, row, rows));
                }



        // The number of data rows, which a postback creates again from view state.
        return itemCount;

    }


    private InputFormRowField CreateRow(int rowIndex, InputFormRow baseRow, TableRowCollection rows) {

        // Builds a row from a declared InputFormRow; it has no data item, so InitializeRow can
        // create its cells from the declared cells.
        InputFormRowField row = new InputFormRowField(rowIndex, baseRow);
        InputFormRowEventArgs e1 = new InputFormRowEventArgs(row);

        InitializeRow(row);
        
        row.DataItem = null;
        
        // RowCreated fires before the row joins the table, so handlers see the row with its cells
        // but without a parent table.
        OnRowCreated(e1);

        rows.Add(row);

        row.DataItem = null;
        return row;
    }

    private InputFormRowField CreateRow(int rowIndex, int dataSourceIndex, bool dataBind, object dataItem, TableRowCollection rows) {

        // Builds a row for one data item; the row index and data source index are both the item's
        // position.
        InputFormRowField row = new InputFormRowField(rowIndex, dataSourceIndex);
        InputFormRowEventArgs e1 = new InputFormRowEventArgs(row);

        // The item is set before InitializeRow so initialization can see it, and again afterwards
        // so RowCreated handlers get it even if initialization changed it.
        if (dataBind == true)
            row.DataItem = dataItem;

        InitializeRow(row);
        if (dataBind == true)
            row.DataItem = dataItem;
        OnRowCreated(e1);

        rows.Add(row);

        if (dataBind == true) {                            

            // Binding runs once the row is in the table; clearing DataItem afterwards keeps the
            // row from holding the item beyond binding.
            row.DataBind();
            row.DataItem = null;
            
        }
        return row;
    }

        /// <summary>
        ///  Initialize a row.
        /// </summary>
    protected virtual void InitializeRow(InputFormRowField row) {

        InputFormRowCellType rowType = row.RowType;
        TableCellCollection cells = row.Cells;

        object dataItem = row.DataItem;

        // Cells are built only for a row that has no data item and has a defining InputFormRow,
        // one cell per declared cell, in declaration order.
        if (dataItem == null && row.ContainingRow != null) {
            InputFormRow containingRow = row.ContainingRow;
            foreach (InputFormCell field in containingRow.Cells) {
                CreateCell(field, cells);
            }
        }

    }

    private InputFormCellField CreateCell(InputFormCell baseCell, TableCellCollection cells){

        // Every cell field gets cell index 1 and data item index 1; CellCreating and CellCreated
        // both receive the same args object.
        InputFormCellField cell = new InputFormCellField(baseCell, 1, 1);
        InputFormCellEventArgs e1 = new InputFormCellEventArgs(baseCell);

        OnCellCreating(e1);
        // Initialize stores this form as the definition's control; InitializeCell then copies the
        // spans and, in subclasses such as TemplateCell, fills the cell with content.
        baseCell.Initialize(false, this);
        baseCell.InitializeCell(cell);
        OnCellCreated(e1);

        cells.Add(cell);

        return cell;
    }


    private System.Data.DataTable GetSource()
    {
        System.Data.DataTable dt = new System.Data.DataTable();
        dt.Columns.Add(new System.Data.DataColumn("Id", typeof(string)));
        dt.Columns.Add(new System.Data.DataColumn("RowwNumber", typeof(string)));

        //code to populate DataTable      
        for (int i = 0; i < 10; i++)
        {
            System.Data.DataRow dr = dt.NewRow();
            dr[0] = "Standard " + i.ToString();
            dr[1] = i.ToString();
            dt.Rows.Add(dr);
        }
        return dt;
    }

        /// <summary>
        /// Create the Child table to hold our form elements
        /// </summary>
        private Table CreateChildTable() {
            // With no ID the table gets a null id; otherwise it uses the form's ClientID.
            return new InputFormTable(String.IsNullOrEmpty(ID)?null : ClientID);
        }



    // Handle Events.
        /// <summary>
        /// Handles the commands that the cells bubble up.
        /// </summary>
    protected override bool OnBubbleEvent(object source, EventArgs args) {
        bool handled = false;

        // Any bubbled command is handled here; it comes from a cell, and handlers get the cell's
        // row index in the table and its index in the row.
        if (args is CommandEventArgs) {
            // The source is the cell because InputFormCellField raises commands again with itself
            // as source; a command bubbled directly by any other control would fail this cast.
            TableCell commandCell = (TableCell)source;
            TableRow commandRow = (TableRow)commandCell.Parent;
            int commandRowIndex = ((Table)commandRow.Parent).Rows.GetRowIndex(commandRow);
            // Both indexes are zero-based, e.g. a button in the second cell of the third row gives
            // cell index 1 and row index 2.
            int commandCellIndex = commandRow.Cells.GetCellIndex(commandCell);

            CommandEventArgs ce = (CommandEventArgs)args;
            InputFormCellCommandEventArgs e = new InputFormCellCommandEventArgs(commandCellIndex, commandRowIndex);

            OnCellCommand(e);
            // Returning true stops the command from bubbling past the form.
            handled = true;

            // The comparison ignores case, so "select" and "SELECT" also raise RowChanged.
            if (String.Compare(ce.CommandName, "Select", true) == 0) {
                InputFormRowChangedEventArgs e2 = new InputFormRowChangedEventArgs(e.NewSelectedRowIndex);
                OnRowChanged(e2);
            }
        }
        // Events that are not commands return false and keep bubbling to the form's parents.
        return handled;
    }

    /// <summary>
    /// Postback options for the buttons in the form.
    /// </summary>
    /// <param name="buttonControl"></param>
    /// <returns></returns>
    PostBackOptions IPostBackContainer.GetPostBackOptions(IButtonControl buttonControl) {
        // Every button in the form gets the same options: this form as target and one fixed
        // argument string.
        return new PostBackOptions(this, "DDLCommand$DDLName");
    }

    }
}
