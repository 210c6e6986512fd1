/*
 * A table that renders an id attribute, taken either from a fixed string or from the client id of
 * an ancestor a set number of levels up.
 */
using System.Runtime;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;


namespace OpenSource.Controls
{
    [ToolboxItem(false)]
    [SupportsEventValidation]
    internal class InputFormTable : Table
    {
        private int _parentLevel;
        private string _parentID;
        private bool _parentIDSet;

        /// <summary>
        /// Defaults to looking one level up, at the direct parent.
        /// </summary>
        [TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
        internal InputFormTable()
            : this(1)
        {
        }

        internal InputFormTable(int parentLevel)
        {
            this._parentLevel = parentLevel;
            this._parentIDSet = false;
        }

        internal InputFormTable(string parentID)
        {
            this._parentID = parentID;
            this._parentIDSet = true;
        }

        /// <summary>
        /// An explicitly given id is written as is; otherwise the ancestor lookup runs, and a null
        /// result leaves the attribute out.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            string parentID = this._parentID;
            if (!this._parentIDSet)
                parentID = this.GetParentID();
            if (parentID == null)
                return;
            writer.AddAttribute(HtmlTextWriterAttribute.Id, parentID);
        }

        /// <summary>
        /// Returns null when the table has its own ID. With parentLevel 2 it climbs to the
        /// grandparent; if that ancestor is missing or has no ID, the result is null.
        /// </summary>
        private string GetParentID()
        {
            if (this.ID != null)
                return null;
            Control control = this;
            int level = 0;
            while (control != null && level < this._parentLevel)
            {
                control = control.Parent;
                ++level;
            }
            if (control != null && !string.IsNullOrEmpty(control.ID))
                return control.ClientID;
            return null;
        }
    }
}
