/*
 * CustomString returns its key unchanged and ignores any arguments, so exception messages here are
 * the keys themselves. InputFormCellField is the table cell InputForm creates for each declared
 * cell. It remembers the InputFormCell that defined it, acts as the data item container for
 * templates instantiated into it, and passes command events upward with itself as the source.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public sealed class CustomString
{
    private CustomString() { }
    public static string GetString(string key)
    {
        // The key itself is the returned text.
        return key;
    }
    public static string GetString(string key, params Object[] args)
    {
        return key;
    }
}

namespace OpenSource.Controls
{
	/// <summary>
	/// Summary description for InputFormCellField.
	/// </summary>
    public class InputFormCellField : TableCell, IDataItemContainer, 
                                      System.Web.UI.INamingContainer
    {
        /// <summary>
        /// PrepareControlHierarchy reads this definition to find the cell's visibility and the
        /// style for its controls.
        /// </summary>
        private InputFormCell _containingField;
        private int _cellIndex;
        private int _dataItemIndex;
        private object _dataItem;

        public virtual object DataItem
        {
            [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
            get
            {
                return _dataItem;
            }
            [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
            set
            {
                _dataItem = value;
            }
        }

        public virtual int DataItemIndex
        {
            [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
            get
            {
                return _dataItemIndex;
            }
        }

        public virtual int CellIndex
        {
            [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
            get
            {
                return _cellIndex;
            }
        }
    
    public InputFormCellField(InputFormCell containingField, int cellIndex, int dataItemIndex) {
        _cellIndex = cellIndex;
        _dataItemIndex = dataItemIndex;
        _containingField = containingField;
    }


    public InputFormCell ContainingField {
       get {
           return _containingField;
       }
    }

    protected override bool OnBubbleEvent(object source, EventArgs e)
    {
        // Returning false lets non-command events keep bubbling to the row and beyond unchanged.
        if (!(e is CommandEventArgs))
        {
            return false;
        }
        else
        {
            // The command is raised again with this cell as source, and returning true ends the
            // original bubbling, so InputForm.OnBubbleEvent receives the cell and can compute its
            // indexes.
            RaiseBubbleEvent(this, e);
            return true;
        }
    }

    object IDataItemContainer.DataItem
    {
        [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        get
        {
            // Binding expressions in the cell's template see the table built by GetSource, not the
            // DataItem property.
            return this.GetSource();
         }
    }

    int IDataItemContainer.DataItemIndex
    {
        [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        get
        {
            return DataItemIndex;
        }
    }

    int IDataItemContainer.DisplayIndex
    {
        [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        get
        {
            // DisplayIndex reports the cell index; cells created by InputForm.CreateCell have 1
            // for both indexes.
            return CellIndex;
        }
    }

    private System.Data.DataTable GetSource()
    {
        // Each call builds a new table of ten rows, with Id values "Standard 0" to "Standard 9"
        // and the second column "0" to "9".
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


    public override void DataBind()
    {
        base.DataBind();
    }
}
}
