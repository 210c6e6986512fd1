/*
 * Defines a form cell that shows one text value as an editable text box, a read-only label or a
 * hyperlink, depending on InformationType. Text, CanUpdate and InformationType are kept in
 * ViewState so they survive postbacks. Changes to Text or InformationType call OnFieldChanged.
 * InitializeCell first lets the base class prepare the cell and then appends one child control
 * that carries Text. Copies are made through CreateField and CopyProperties, and Initialize clears
 * the cached property descriptor used during data binding.
 */
namespace OpenSource.Controls
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.ComponentModel;
    using System.Reflection;
    using System.Security.Permissions;

    public class InformationCell : InputFormCell
    {
        /// <summary>
        /// Cached descriptor looked up from the first non-null data item seen in OnDataBindField;
        /// Initialize resets it to null so the next binding looks it up again.
        /// </summary>
        private PropertyDescriptor textFieldDesc;

        [
        Description("ButtonField_Text"),
        Localizable(true),
        DefaultValue(""),
        Category("Appearance")
        ]
        public virtual string Text
        {
            get
            {
                // A value is stored only after the setter has run; until then the empty string is
                // returned.
                object o = ViewState["Text"];
                if (o != null)
                {
                    return (string)o;
                }

                return string.Empty;
            }
            set
            {
                // Skips the write and the change notification when the value is unchanged;
                // assigning null while nothing is stored also counts as unchanged.
                if (object.Equals(value, ViewState["Text"])) return;
                ViewState["Text"] = value;
                OnFieldChanged();
            }
        }

        [
        Category("Appearance"),
        Description("ButtonField_Text"),
        DefaultValue(""),
        Localizable(true)
        ]
        public bool CanUpdate
        {
            get
            {
                // An unset value reads as false.
                object o = ViewState["CanUpdate"];
                if (o != null)
                {
                    return (bool)o;
                }
                return false;
            }
            set
            {
                if (object.Equals(value, ViewState["CanUpdate"])) return;
                ViewState["CanUpdate"] = value;
            }
        }

        [
        Category("Appearance"),
        Description("SR.ButtonFieldBase_ButtonType"),
        DefaultValue(ListType.DropDownList)
        ]
        public virtual InformationType InformationType
        {
            get
            {
                // An unset value returns OutPut, so a new cell renders as a label.
                object o = ViewState["InformationType"];
                if (o != null)
                    return (InformationType)o;
                return InformationType.OutPut;
            }
            set
            {
                // Accepts only the three declared members; for example, (InformationType)3 throws
                // here before ViewState is touched.
                if (value < InformationType.Input || value > InformationType.Link)
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                object o = ViewState["InformationType"];
                // Writes whenever nothing is stored yet, even if the value equals the OutPut
                // default, so assigning OutPut to a fresh cell still raises OnFieldChanged.
                if (o == null || (InformationType)o != value)
                {
                    ViewState["InformationType"] = value;
                    OnFieldChanged();
                }
            }
        }

        /// <summary>
        /// Called with the new instance from CreateField; Text is copied here, then the instance is
        /// passed to the base implementation.
        /// </summary>
        protected override void CopyProperties(InputFormCell newField)
        {
            ((InformationCell)newField).Text = Text;
            base.CopyProperties(newField);
        }

        protected override InputFormCell CreateField()
        {
            return new InformationCell();
        }

        /// <summary>
        /// Returns false after the base call and after clearing the cached descriptor.
        /// </summary>
        public override bool Initialize(bool sortingEnabled, Control control)
        {
            base.Initialize(sortingEnabled, control);
            this.textFieldDesc = null;
            return false;
        }

        public override void InitializeCell(InputFormCellField cell)
        {
            base.InitializeCell(cell);
            WebControl cellControl = null;
            // Each branch creates a new control and gives it the current Text; the chosen control
            // is then added to the cell's controls.
            switch (InformationType)
            {
                case InformationType.Input:
                    TextBox txtBox = new TextBox();
                    txtBox.Text = Text;
                    cellControl = txtBox;
                    break;
                case InformationType.OutPut:
                    Label lb = new Label();
                    lb.Text = Text;
                    cellControl = lb;
                    break;
                case InformationType.Link:
                    HyperLink hyLink = new HyperLink();
                    hyLink.Text = Text;
                    cellControl = hyLink;
                    break;
            }

            cell.Controls.Add(cellControl);
        }

        /// <summary>
        /// Gets the data item of the sender's naming container. Only the first time a non-null item
        /// is seen, it caches a property descriptor found on that item by a case-insensitive name
        /// search.
        /// </summary>
        private void OnDataBindField(object sender, EventArgs e)
        {
            Control boundControl = (Control)sender;
            Control container = boundControl.NamingContainer;
            object dataValue = DataBinder.GetDataItem(container);
            if ((textFieldDesc == null) && (null != dataValue))
            {
                string fieldName = "";
                this.textFieldDesc = TypeDescriptor.GetProperties(dataValue).Find(fieldName, true);
            }
        }

        /// <summary>
        /// The empty body means calling this check never throws.
        /// </summary>
        public override void ValidateSupportsCallback()
        {
            return;
        }
        #region Constructor
        public InformationCell(){}
        #endregion
    }
}
