// Stand-in for AjaxControlToolkit (not served by the package registry here): on a click of the popup
// button, a browser date picker opens and the chosen date is written into the target text box in Format.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class CalendarExtender : Control
    {
        private const string Script =
            "function ajaxCalendarPopup(targetId, format) {" +
            " var input = document.createElement('input'); input.type = 'date';" +
            " input.style.position = 'absolute'; input.style.opacity = 0;" +
            " document.getElementById(targetId).parentNode.appendChild(input);" +
            " input.onchange = function () { var p = input.value.split('-');" +
            " document.getElementById(targetId).value = format.replace('yyyy', p[0]).replace('MM', p[1]).replace('dd', p[2]);" +
            " input.remove(); };" +
            " if (input.showPicker) input.showPicker(); else input.focus();" +
            " return false; }";

        public string TargetControlID { get; set; }

        public string PopupButtonID { get; set; }

        public string Format { get; set; }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            Control target = NamingContainer.FindControl(TargetControlID);
            Control button = NamingContainer.FindControl(PopupButtonID ?? TargetControlID);
            Page.ClientScript.RegisterClientScriptBlock(typeof(CalendarExtender), "popup", Script, true);
            Page.ClientScript.RegisterStartupScript(typeof(CalendarExtender), ClientID,
                "document.getElementById('" + button.ClientID + "').onclick = function () { return ajaxCalendarPopup('" +
                target.ClientID + "', '" + (Format ?? "MM/dd/yyyy") + "'); };", true);
        }
    }
}
