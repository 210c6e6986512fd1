using System.Utility.Messaging;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Utility.UI
{
    public static class PageUtility
    {
        /// <summary>
        /// Shows the message of that code in the browser as an alert.
        /// </summary>
        public static void RegisterClientScriptBlockByMessageId(Page page, string code)
        {
            string script = "alert(" + HttpUtility.JavaScriptStringEncode(MessageFactory.GetMessageByCode(code), true) + ");";
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), code, script, true);
        }

        /// <summary>
        /// Clears the text boxes under the given controls.
        /// </summary>
        public static void Refresh(ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                TextBox box = control as TextBox;
                if (box != null)
                    box.Text = string.Empty;
                Refresh(control.Controls);
            }
        }
    }
}
