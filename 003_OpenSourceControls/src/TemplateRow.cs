/*
 * A row whose ItemTemplate is instantiated into a cell when InitializeRow runs; it also carries an
 * item index, an item type and a data item. Cloning copies the template reference before the base
 * properties, and, unlike the base class, this row accepts callbacks.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
    public class TemplateRow : InputFormRow, INamingContainer
    {
        private ITemplate itemTemplate;
        private int itemIndex;
        private ListItemType itemType;
        private object dataItem;
        
        /// <summary>
        /// This constructor also puts one TemplateCell into Cells, which creates the collection on
        /// first access.
        /// </summary>
        public TemplateRow(int itemIndex, ListItemType itemType)
        {
                this.itemIndex = itemIndex;
                this.itemType = itemType;
                base.Cells.Add(new TemplateCell());
        }

        /// <summary>
        /// Used by CreateField and by InputFormRowCollection when restoring view state; it leaves
        /// Cells empty and the index at 0.
        /// </summary>
        public TemplateRow()
        {
        }

        public virtual object DataItem
        {
            get
            {
                return this.dataItem;
            }
            set
            {
                this.dataItem = value;
            }
        }

        public virtual int ItemIndex
        {
            get
            {
                return this.itemIndex;
            }
        }

        public virtual ListItemType ItemType
        {
            get
            {
                return this.itemType;
            }
        }
        /// <summary>
        /// Lets code in this assembly change the type after construction, since ItemType has no
        /// setter.
        /// </summary>
        internal void SetItemType(ListItemType itemType)
        {
            this.itemType = itemType;
        }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(IDataItemContainer), BindingDirection.TwoWay)]
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("SR.TemplateField_ItemTemplate")]
        public virtual ITemplate ItemTemplate
        {
            get
            {
                return this.itemTemplate;
            }
            // There is no equality check, so every assignment raises FieldChanged; the template is
            // held in a field, not in view state.
            set
            {
                this.itemTemplate = value;
                this.OnFieldChanged();
            }
        }

        /// <summary>
        /// The cast assumes newField is a TemplateRow, which CreateField guarantees when this runs
        /// through CloneField; the clone shares the same template object.
        /// </summary>
        protected override void CopyProperties(InputFormRow newField)
        {
            ((TemplateRow)newField).ItemTemplate = this.ItemTemplate;
            base.CopyProperties(newField);
        }

        protected override InputFormRow CreateField()
        {
            return new TemplateRow();
        }

        /// <summary>
        /// With a null template, the cell stays as the base version left it.
        /// </summary>
        public override void InitializeRow(DataControlFieldCell cell, DataControlCellType cellType, DataControlRowState rowState, int rowIndex)
        {
            base.InitializeRow(cell, cellType, rowState, rowIndex);
            ITemplate itemTemplate = this.ItemTemplate;
            if (itemTemplate == null)
                return;
            itemTemplate.InstantiateIn((Control)cell);
        }

        public override void ValidateSupportsCallback()
        {
        }
    }
}
