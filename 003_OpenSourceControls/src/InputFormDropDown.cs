/*
 * A drop-down list that, after the normal SelectedIndexChanged handling, bubbles a "Select"
 * command carrying the original event args to its parents.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
  public class InputFormDropDown : DropDownList
  {
      protected override void OnSelectedIndexChanged(EventArgs e)
      {
          base.OnSelectedIndexChanged(e);
          this.RaiseBubbleEvent(this, new CommandEventArgs("Select", e));  
      }
  }
}
