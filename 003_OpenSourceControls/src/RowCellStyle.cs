/*
 * A Style whose protected view-state methods are made public by hiding members that call the base
 * versions.
 */
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
    public class RowCellStyle : Style
    {

        new public void TrackViewState()
        {
            base.TrackViewState();
        }

        new public object SaveViewState()
        {
            return base.SaveViewState();
        }

        new public void LoadViewState(object state)
        {
            base.LoadViewState(state);
        }
    }
}
