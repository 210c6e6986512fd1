/*
 * A rendered table row that remembers its row index and either the InputFormRow it was built from
 * or a data source index, plus a data item and a row type set after construction.
 */
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
    public class InputFormRowField : TableRow
    {
        
        private int rowIndex;
        private InputFormRow baseRow;
        private int dataSourceIndex;
        private object dataItem;
        private InputFormRowCellType rowType;

        public InputFormRowField(int rowIndex, InputFormRow baseRow)
        {
            this.rowIndex = rowIndex;
            this.baseRow = baseRow;
        }

        /// <summary>
        /// This constructor leaves ContainingRow null; the other leaves the data source index at
        /// zero.
        /// </summary>
        public InputFormRowField(int rowIndex, int dataSourceIndex)
        {
            this.rowIndex = rowIndex;
            this.dataSourceIndex = dataSourceIndex;
        }

        public object DataItem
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

        /// <summary>
        /// Neither constructor sets it, so it holds the enum's default value until assigned.
        /// </summary>
        public InputFormRowCellType RowType
        {
            get
            {
                return this.rowType;
            }
            set
            {
                this.rowType = value;
            }
        }

        public InputFormRow ContainingRow
        {
            get
            {
                return this.baseRow;
            }
        }
    }
}
