/*
 * Sales report page that filters by calendar month and year, or by fiscal period and fiscal year,
 * together with region and city. Page_Load fills all the filter lists once. rdlType decides which
 * filter panel is visible, and Bind uses the same choice to pick which lists it sends to
 * GetAllSales. The grid's paging, edit and cancel handlers only move an index and call Bind again.
 * Export writes the selected month and year's data as tab-separated text that downloads as an
 * Excel file.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Utility.DBMS;
using System.Data;
using System.Utility.Messaging;
using System.Web.UI;
using System.Utility.UI;
using System.Utility;
using System.Web.UI.HtmlControls;

namespace ValvoVo.UI
{
    public class SalesReport : System.Web.UI.Page
    {
        protected RadioButtonList rdlType;
        protected Label lblStore;
        protected DropDownList ddlRegion;
        protected Label Label1;
        protected DropDownList ddlCity;
        protected HtmlGenericControl divGeneral;
        protected Label lblYear;
        protected DropDownList ddlYear;
        protected Label lblMonth;
        protected DropDownList ddlMonth;
        protected HtmlGenericControl divFiscal;
        protected Label Label2;
        protected DropDownList ddlFiscalYer;
        protected Label Label3;
        protected DropDownList ddlFisclNum;
        protected Button btnSummary;
        protected Button btnExport;
        protected GridView grdList;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // Both year lists run from 2000 up to the current year. Inserting each year at
                // index 0 leaves the newest year at the top.
                int startyear = DateTime.Now.Year;
                int endYear = startyear + 1;
                for (int i = 2000; i < endYear; i++)
                {
                    ddlYear.Items.Insert(0, new ListItem(i.ToString(), i.ToString()));
                }


                for (int i = 2000; i < endYear; i++)
                {
                    ddlFiscalYer.Items.Insert(0, new ListItem(i.ToString(), i.ToString()));
                }


                string[] months = { "January",
                                    "Febraury",
                                    "March",
                                    "April",
                                    "May",
                                    "June",
                                    "July",
                                    "August",
                                    "September",
                                    "October",
                                    "November",
                                    "Decemeber"
                };

                for (int i = 0; i < months.Length; i++)
                {
                    ListItem li = new ListItem();
                    li.Text = months[i];
                    // Values run from 1 to 12, matching DateTime.Month, which the default
                    // selection below depends on.
                    li.Value = (i + 1).ToString();
                    ddlMonth.Items.Add(li);

                }

                DataTable dt = DBHelper.GetDataTable("GetAllAvailableFiscalNumPeriod", null).Tables[0];
                ddlFisclNum.DataSource = dt;
                ddlFisclNum.DataValueField = "FiscanNumId";
                ddlFisclNum.DataTextField = "FiscanNumValue";
                ddlFisclNum.DataBind();

                ddlRegion.DataSource = DBHelper.GetDataset("GetAllRegion", null).Tables[0];
                ddlRegion.DataValueField = "RegionId";
                ddlRegion.DataTextField = "RegionName";
                ddlRegion.DataBind();

                ddlCity.DataSource = DBHelper.GetDataset("GetAllCity", null).Tables[0];
                ddlCity.DataValueField = "CityId";
                ddlCity.DataTextField = "CityName";
                ddlCity.DataBind();

                // Defaults to the previous month. In January month 12 is selected, while the year
                // stays the current one.
                DateTime dtnow = System.DateTime.Now;
                ddlYear.SelectedValue = dtnow.Year.ToString();
                ddlMonth.SelectedValue = (dtnow.Month == 1 ? 12 : dtnow.Month - 1).ToString();
            }
        }

        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        protected void btnSummary_Click(object sender, EventArgs e)
        {
            Bind();
        }
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Export always filters by month and year, even when the fiscal mode is selected.
            DataSet appDs = DBHelper.GetDataset("GetAllSalesExcel", ddlMonth.SelectedValue, ddlYear.SelectedValue);

            Response.ClearContent();
            Response.Buffer = true;

            // The attachment header and the .xls name make the browser download the tab-separated
            // text as an Excel file.
            Response.AddHeader("content-disposition", string.Format("attachment; filename={0}", "Report.xls"));
            Response.ContentType = "application/ms-excel";

            string str = string.Empty;

            DataTable dt = appDs.Tables[0];
            foreach (DataColumn dc in dt.Columns)
            {
                // str starts empty, so the first column has no leading tab; every later column is
                // preceded by one.
                Response.Write(str + dc.ColumnName);
                //Tab separation added between columns
                str = "\t";
            }

            Response.Write("\n");

            foreach (DataRow dr in dt.Rows)
            {
                str = "";
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    Response.Write(str + Convert.ToString(dr[j]));
                    str = "\t";
                }
                Response.Write("\n");
            }
            // Response.End stops the page at this point, so no page HTML is appended after the
            // data.
            Response.End();
        }

        /// <summary>
        /// Rebinds grdList from GetAllSales, passing the chosen pair of filters followed by the
        /// mode, '1' or '2'. With neither mode selected, nothing is bound.
        /// </summary>
        public void Bind()
        {
            if (rdlType.SelectedValue == "1")
            {
                grdList.DataSource = DBHelper.GetDataset("GetAllSales", ddlMonth.SelectedValue, ddlYear.SelectedValue, ddlRegion.SelectedValue, ddlCity.SelectedValue, "1");
                grdList.DataBind();
            }
            else if (rdlType.SelectedValue == "2")
            {
                grdList.DataSource = DBHelper.GetDataset("GetAllSales", ddlFisclNum.SelectedValue, ddlFiscalYer.SelectedValue, ddlRegion.SelectedValue, ddlCity.SelectedValue, "2");
                grdList.DataBind();
            }

        }

        protected void grdList_RowEditing(object sender, GridViewEditEventArgs e)
        {
            grdList.EditIndex = e.NewEditIndex;
            Bind();
        }
        /// <summary>
        /// The data source is not kept across postbacks, so changing the page must re-query and
        /// rebind.
        /// </summary>
        protected void grdList_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            grdList.PageIndex = e.NewPageIndex;
            Bind();
        }

        /// <summary>
        /// Any exception is logged, turned into a message code and shown to the user. The grid is
        /// rebound either way.
        /// </summary>
        protected void grdList_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            try
            {

                GridViewRow row = grdList.Rows[e.RowIndex];

            }
            catch (Exception exception)
            {
                string message = MessageUtility.LogAndGetMessageCode(exception);
                PageUtility.RegisterClientScriptBlockByMessageId(this, message);

            }
            this.Bind();
        }

        protected void grdList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Store_Code")
            {
                // The row's command argument is kept in session under "SelectesStore" before
                // moving to Home.aspx. Response.Redirect ends the current response here.
                Session["SelectesStore"] = e.CommandArgument;
                Response.Redirect("Home.aspx");
            }
        }

        protected void grdList_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Setting EditIndex to -1 leaves edit mode; the rebind then shows every row read-only.
            grdList.EditIndex = -1;
            Bind();
        }

        protected void grdList_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = grdList.Rows[e.RowIndex];

            // Clears edit mode and rebinds, so the grid shows the rows again as GetAllSales
            // returns them.
            grdList.EditIndex = -1;
            Bind();

        }

        protected void grdList_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
        }

        /// <summary>
        /// Shows exactly one of the two filter panels. Bind reads the same rdlType value when
        /// choosing which lists to query with.
        /// </summary>
        protected void rdlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            RadioButtonList listControl = (RadioButtonList)sender;

            if (listControl.SelectedValue == "1")
            {
                 this.divFiscal.Visible = false;
                this.divGeneral.Visible = true;
            }
            else if (listControl.SelectedValue == "2")
            {
                this.divGeneral.Visible = false;
                this.divFiscal.Visible = true;
            }

        }
    }
}
