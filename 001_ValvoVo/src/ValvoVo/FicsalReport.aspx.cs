/*
 * Maintains fiscal report rows through a form and an editable grid. Handlers reload the grid
 * through Bind from GetFiscalReport, so after an add, edit, page change or cancel the grid shows
 * the stored rows. Adding reads the form, while deleting and updating identify the row by its grid
 * data key. Each outcome is reported by registering a client script for a message id, and failures
 * are logged and mapped to a message code.
 */
using System;
using System.Utility.UI;
using System.Utility;
using System.Utility.DBMS;
using System.Utility.Messaging;
using System.Utility.Extentions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ValvoVo
{
    public class FicsalReport : System.Web.UI.Page
    {
        protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected Label lblYear;
        protected TextBox txtyear;
        protected Label Label1;
        protected TextBox txtfascalnum;
        protected Label Label3;
        protected TextBox txtFISCALSTARTDATE;
        protected ImageButton imgPopup1;
        protected AjaxControlToolkit.CalendarExtender Calendar1;
        protected Label Label2;
        protected TextBox txtFISCALENDDATE;
        protected ImageButton ImageButton1;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected Label Label4;
        protected TextBox txtFISCALPERIOD;
        protected ImageButton Save;
        protected ImageButton Cancel;
        protected HtmlTable formtable;
        protected GridView grdList;

        protected void Page_Load(object sender, EventArgs e)
        {
             if (!IsPostBack)
            {
                Bind();
            }
        }

        /// <summary>
        /// Reads every row again on each call; the paging and edit index set on the grid beforehand
        /// decide what is shown.
        /// </summary>
        public void Bind()
        {
            grdList.DataSource = DBHelper.GetDataTable("GetFiscalReport", null);
            grdList.DataBind();
        }
        protected void grdList_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The edit index must be set before rebinding so the chosen row renders with editable
            // controls.
            grdList.EditIndex = e.NewEditIndex;
            Bind();
        }
        protected void grdList_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            grdList.PageIndex = e.NewPageIndex;
            Bind();
        }

        protected void grdList_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {
                GridViewRow row = grdList.Rows[e.RowIndex];
            }
            catch (Exception ex)
            {
                var code = MessageUtility.LogAndGetMessageCode(ex);
                PageUtility.RegisterClientScriptBlockByMessageId(this, code);
            }
            
            Bind();
        }
        protected void grdList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Delete")
            {
                try
                {
                    // The command argument is taken as the row index within the current page and
                    // picks that row's data key for deletion.
                    DBHelper.Add("DeleteFISCALREPORT", grdList.DataKeys[Convert.ToInt32(e.CommandArgument)].Value);
                    PageUtility.RegisterClientScriptBlockByMessageId(this, "S00001");
                    PageUtility.Refresh(formtable.Controls);
                }
                catch (Exception ex)
                {
                    var code = MessageUtility.LogAndGetMessageCode(ex);
                    PageUtility.RegisterClientScriptBlockByMessageId(this, code);
                }
            }
        }
        protected void grdList_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            grdList.EditIndex = -1;
            Bind();
        }
        protected void grdList_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            try
            {
                GridViewRow row = grdList.Rows[e.RowIndex];

                //Cast the DataKey Value, the value of the datakey should be the database value to determine
                // which row has to be updated..
                string id = grdList.DataKeys[e.RowIndex].Value.ToString();

                //Then cast the boundfield into a TextBox and take the value...
                string year = ((TextBox)row.Cells[0].Controls[0]).Text;
                // In edit mode the first three cells hold bound-field text boxes in the order
                // year, fiscal number, fiscal period, while the start and end dates come from
                // named template controls.
                string fiscalnumber = ((TextBox)row.Cells[1].Controls[0]).Text;
                string fiscalperiod = ((TextBox)row.Cells[2].Controls[0]).Text;
                string startdate = ((TextBox)row.FindControl("gdFiscalStart")).Text;
                string enddate = ((TextBox)row.FindControl("gdFiscalEnd")).Text;

                // Parameters go in the order year, number, start, end, period and then the id,
                // which differs from the grid column order.
                DBHelper.Add("UpateFISCALREPORT", year, fiscalnumber, startdate,enddate,fiscalperiod, id);
                PageUtility.RegisterClientScriptBlockByMessageId(this, "U00000");
                PageUtility.Refresh(formtable.Controls); 
            }
            catch (Exception ex)
            {
                var code = MessageUtility.LogAndGetMessageCode(ex);
                PageUtility.RegisterClientScriptBlockByMessageId(this, code);
            }
            // Runs whether or not the update failed, so the row always leaves edit mode.
            grdList.EditIndex = -1;
            Bind();
        }
        protected void grdList_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
        }

        protected void Save_Click(object sender, EventArgs e)
        {
            try
            {
                // The dates are read from the posted form values by each box's UniqueID rather
                // than from the Text properties, and the five values go in the same order as in
                // the update, without an id.
                DBHelper.Add("AddFISCALREPORT", txtyear.Text, txtfascalnum.Text, Request.Form[txtFISCALSTARTDATE.UniqueID], Request.Form[txtFISCALENDDATE.UniqueID], txtFISCALPERIOD.Text);
                PageUtility.RegisterClientScriptBlockByMessageId(this, "S00001");
                PageUtility.Refresh(formtable.Controls); 
            }
            catch (Exception ex)
            {
                var code = MessageUtility.LogAndGetMessageCode(ex);
                PageUtility.RegisterClientScriptBlockByMessageId(this, code);
            }
            // Rebinds even after a failed save so the grid matches the stored rows.
            Bind();
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
             // Only resets the form table's controls; the grid is left as it was.
             PageUtility.Refresh(formtable.Controls); 
        }

    }
}
