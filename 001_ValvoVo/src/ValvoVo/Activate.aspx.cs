/*
 * Handles a password reset link. The requestId from the query string is looked up through
 * GetResetLink. Exactly one unexpired row sends the user on to UpdatePassword.aspx with that id,
 * while an expired row or any other row count shows a message instead.
 */
using System;

using System.Utility;
using System.Utility.DBMS;
using System.Utility.Messaging;
using System.Utility.Logging;
using System.Utility.Extentions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ValvoVo
{
    public class Activate : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected ImageButton ImageButton1;
        protected Label lblGALDALORFinance;
        protected Label lblMessage;
        protected HtmlGenericControl login;
        protected TextBox txtUserName;
        protected RequiredFieldValidator rvUserValidator;
        protected Button cmdSubmit;

        protected void Page_Load(object sender, EventArgs e)
        {
            login.Visible = true;
            // A missing requestId becomes an empty string, and every plus sign and double equals
            // is removed before the lookup.
            var requestId = (Request.QueryString["requestId"] ?? "").Replace("+","").Replace("==","");

            var result = DBHelper.GetDataTable("GetResetLink", requestId);


            // If no data set or no table comes back, no message is set and the login panel stays
            // visible.
            if (result != null && result.Tables.Count > 0)
            {
                var table = result.Tables[0];

                if (table != null && table.Rows.Count == 1)
                {
                    var expiryTime = DateTime.Parse(table.Rows[0]["ExpiryTime"].ToString());

                    if (expiryTime > DateTime.Now)
                    {
                        Logger.LogMessage("Redirecting to UpdatePassword Page", LogLevel.VeryHigh, LogMessageType.Information);
                        // The user id is kept in session under the request id, which is the same
                        // value sent on as UId.
                        Session[requestId] = table.Rows[0]["UserId"].ToString();

                        Response.Redirect("UpdatePassword.aspx?UId=" + requestId);
                    }
                    else
                    {
                        lblMessage.Text = MessageFactory.GetMessageByCode("UI1001");
                    }
                }
                else
                {
                    lblMessage.Text = MessageFactory.GetMessageByCode("UI1002");
                    login.Visible = false;
                }
            }
        }

    }
}
