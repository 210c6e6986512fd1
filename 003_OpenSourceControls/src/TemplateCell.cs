/*
 * An InputFormCell whose content comes from an ITemplate. When InputForm initializes a cell, the
 * spans are copied and the template is instantiated into the InputFormCellField, which serves as
 * its data item container. It also accepts callbacks and carries its template across clones.
 */
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Debug=System.Diagnostics.Debug;
using System.ComponentModel;
using System.Security;
using System.ComponentModel.Design;


namespace OpenSource.Controls
{
	/// <summary>
	/// Summary description for TemplateCell.
	/// </summary>
    public class TemplateCell : InputFormCell
    {
        private ITemplate itemTemplate;

        public TemplateCell() {
        }

        //
        // Design-time properties
        //

        [
         DefaultValue((string)null),
         Description("SR.TemplateField_ItemTemplate"),
         PersistenceMode(PersistenceMode.InnerProperty),
         TemplateContainer(typeof(IDataItemContainer), BindingDirection.TwoWay),
         Browsable(false)
        ]
        public virtual ITemplate ItemTemplate {
            get {
                return itemTemplate;
            }
            set {
                itemTemplate = value;
                // FieldChanged fires on every assignment, even when the same template is set
                // again.
                OnFieldChanged();
            }
        }

        //
        // Methods
        //

        protected override void CopyProperties(InputFormCell newField) {
            ((TemplateCell)newField).ItemTemplate = ItemTemplate;
            // The cast needs newField to be a TemplateCell, which CreateField provides when
            // CloneField is used.
            base.CopyProperties(newField);
        }

        protected override InputFormCell CreateField() {
            return new TemplateCell();
        }

        public override void InitializeCell(InputFormCellField field) {

            base.InitializeCell(field);

            ITemplate itemTemplate = this.itemTemplate;
            // Without a template the cell gets its spans but no content.
            if(itemTemplate != null)
                itemTemplate.InstantiateIn(field);
        }

        public override void ValidateSupportsCallback() {
        }

    }
}
