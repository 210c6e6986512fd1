/*
 * Shows a calendar whose days are rendered as links that pass the chosen date to a client-side
 * fnSetDate function.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ValvoVo
{
    public class DatePicker : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Calendar Calendar1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void OnDayRender(object sender, DayRenderEventArgs e)
        {
            HyperLink hlCell = new HyperLink();

            // Reuses the day number the calendar already placed in the cell as a literal, then
            // swaps the cell's contents for the link.
            hlCell.Text = ((LiteralControl)e.Cell.Controls[0]).Text;

            hlCell.Attributes.Add("href", "javascript:fnSetDate('" + e.Day.Date.ToShortDateString() + "')");
            e.Cell.Controls.Clear();
            e.Cell.Controls.Add(hlCell);
        }

       
    }
}
