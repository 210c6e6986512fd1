/*
 * A list box that, after the usual SelectedIndexChanged handling, bubbles a "Select" command
 * carrying the original event args up the control tree.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
  public  class InputFormListBox : ListBox
    {
      protected override void OnSelectedIndexChanged(EventArgs e)
      {
          base.OnSelectedIndexChanged(e);
          RaiseBubbleEvent(this, new CommandEventArgs("Select", e));
      }
    }
}
