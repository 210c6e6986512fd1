/*
 * Re-exposes the protected view-state methods of Style as public ones through new, so InputForm
 * can track, save and load row styles directly.
 */
using System.Web.UI.WebControls;

namespace OpenSource.Controls
{
	/// <summary>
	/// Summary description for TableRowStyle.
	/// </summary>
	public class TableRowStyle : Style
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
