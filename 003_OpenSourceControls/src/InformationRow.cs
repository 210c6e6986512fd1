/*
 * A concrete row type that adds Level and Value strings kept in plain fields, not in the
 * view-state bag, so neither the base SaveViewState nor CopyProperties carries them.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
    public class InformationRow : InputFormRow
    {
       
        private string _level;
        private string _value;
        /// <summary>
        /// Gives the base CloneField the blank instance it copies into.
        /// </summary>
        protected override InputFormRow CreateField()
        {
            return new InformationRow();
        }

        public string Level
        {
            get
            {
                return this._level;
            }
            set
            {
                this._level = value;
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }
    }
}
