/*
 * Shows a store's monthly sales summary, a calendar of daily values and an editable grid of
 * percentage rates, all driven by the store, year and month dropdowns. On the first request
 * Page_Load fills the dropdowns, preselects last month and binds both grids. After that the event
 * handlers rebind through BindSummary and BindUserPercents, which read the current dropdown
 * selections each time they run. BindSummary loads category totals and builds an "All" row through
 * GetTotal and GetRentTotal; GetRentTotal runs extra queries for each rate row to turn sales into
 * rent. Rate rows are added, edited and deleted through the gridUserPercents events, and each
 * change is followed by a rebind so the summary reflects it.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Logistics
{
    public class WebForm3 : System.Web.UI.Page
    {
        protected AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected Label lblStore;
        protected DropDownList ddl1;
        protected Label Label1;
        protected DropDownList ddl2;
        protected Label lblYear;
        protected DropDownList ddlYear;
        protected Label lblMonth;
        protected DropDownList ddlMonth;
        protected Button btnSummary;
        protected GridView GridView1;
        protected GridView GridView2;
        protected Calendar OutlookCalendar;
        protected GridView gridUserPercents;

        /// <summary>
        /// Filled by SelectionModeCalendar_SelectionChanged. A new page object is created for each
        /// request, so this list holds only dates selected during the current request.
        /// </summary>
        private List<DateTime> selectedDates = new List<DateTime>();
        DataSet ds = new DataSet();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request. Later postbacks keep the dropdown items from view
            // state and refresh through the event handlers instead, so the user's selections are
            // not reset.
            if (!Page.IsPostBack)
            {
                DataSet dst = new DataSet();
                // The connection string comes from the DBConnString app setting.
                // SqlDataAdapter.Fill opens the closed connection itself and closes it again
                // afterwards.
                SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnString"].ToString());
                SqlCommand cmd = new SqlCommand("SP_RetrieveStore", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                adapter.Fill(dst);
                // The first result table supplies the store list. Later methods split the
                // Store_code value on ',' and use only its first part.
                ddl1.DataSource = dst.Tables[0];
                ddl1.DataValueField = "Store_code";
                ddl1.DataTextField = "Store";
                ddl1.DataBind();

                int thisYear = DateTime.Now.Year;
                int nextYear = thisYear + 1;
                int year = 2000;
                // Each year from 2000 up to the current year is inserted at index 0, so the list
                // runs newest first: with current year Y, the items run Y, Y-1, down to 2000.
                while (year < nextYear)
                {
                    ddlYear.Items.Insert(0, new ListItem(year.ToString(), year.ToString()));
                    year++;
                }

                string[] months = { "January", "Febraury", "March", "April", "May", "June", "July", "August", "September", "October", "November", "Decemeber" };

                for (int i = 0; i < months.Length; i++)
                {
                    ListItem item = new ListItem();
                    item.Text = months[i];
                    // Month values are the numbers 1 to 12 as text, so lastMonth.Month.ToString()
                    // can select them and the summary code can convert them back to integers.
                    item.Value = (i + 1).ToString();
                    ddlMonth.Items.Add(item);
                }

                DataRow allRow = dst.Tables[1].NewRow();
                allRow["Retail_Cat1"] = "All";
                dst.Tables[1].Rows.InsertAt(allRow, 0);

                DataColumn columnDetails = new DataColumn("Retail_Cat1");
                // The DefaultValue gives row1 "All" without an explicit assignment, so ddl2 ends
                // up with two items, All then DETAIL, with identical text and value.
                // OutlookCalendar_DayRender compares against these two strings.
                columnDetails.DefaultValue = "All";

                var ds1 = new DataSet();
                var table = new DataTable();
                table.Columns.Add(columnDetails);
                DataRow row1 = table.NewRow();
                DataRow row2 = table.NewRow();
                row2[0] = "DETAIL";
                table.Rows.Add(row1);
                table.Rows.Add(row2);
                ds1.Tables.Add(table);
                ddl2.DataSource = ds1;
                ddl2.DataValueField = "Retail_Cat1";
                ddl2.DataTextField = "Retail_Cat1";
                ddl2.DataBind();

                // Restored after DataBind so the store's item already exists in ddl1 when it is
                // selected.
                if (Session["SelectesStore"] != null)
                    this.ddl1.SelectedValue = Session["SelectesStore"].ToString();


                // AddMonths carries the year across, so a January request preselects December of
                // the previous year.
                DateTime lastMonth = DateTime.Now.AddMonths(-1);

                ddlYear.SelectedValue = lastMonth.Year.ToString();
                ddlMonth.SelectedValue = lastMonth.Month.ToString();
                // Both calls read ddl1, ddlYear and ddlMonth, so the selections above must be set
                // first.
                BindUserPercents();
                BindSummary();
            }
        }

        public void Transdateselectedvalue(Calendar cal)
        { }

        /// <summary>
        /// Expects testBPPCalculate to return at least three tables. Table 0 holds category rows
        /// (name, total in column 1, rent in column 2), table 1 is shown in GridView2, and table 2
        /// holds rate rows with StartDate, EndDate and BPPercent.
        /// </summary>
        public void BindSummary()
        {
            DataSet ds = new DataSet();
            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnString"].ToString());
            SqlCommand cmd = new SqlCommand("DBO.testBPPCalculate", conn);

            cmd.CommandType = CommandType.StoredProcedure;
            // Only the text before the first comma of the store value is sent; a value with no
            // comma passes through unchanged.
            cmd.Parameters.Add("@storecode", SqlDbType.VarChar).Value = ddl1.SelectedValue.Split(',')[0].ToString();
            // The selected values are strings; they are converted to the Int parameter type when
            // the command runs.
            cmd.Parameters.Add("@year", SqlDbType.Int).Value = ddlYear.SelectedValue;
            cmd.Parameters.Add("@month", SqlDbType.Int).Value = ddlMonth.SelectedValue;
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            adapter.Fill(ds);

            // The "All" row is built here but added to the table only after GetTotal and
            // GetRentTotal, so neither one counts it. GetAllRentTotal runs after the Add and
            // depends on this row being the last one.
            DataRow dr = ds.Tables[0].NewRow();
            dr[0] = "All";
            GetTotal(ds, dr);
            GetRentTotal(ds, dr);
            ds.Tables[0].Rows.Add(dr);

            // When table 1 has at most one row, the Rent of the "All" row is recomputed from the
            // category rows.
            if (ds.Tables[1] == null || ds.Tables[1].Rows.Count <= 1)
            {
                GetAllRentTotal(ds);

            }
            GridView1.AutoGenerateColumns = false;
            GridView1.DataSource = ds.Tables[0];
            GridView1.DataBind();



            if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
            {
                GridView2.Visible = true;
                GridView2.DataSource = ds.Tables[1];
                GridView2.DataBind();
            }
            else
            {
                GridView2.Visible = true;
                // A blank row is added so the grid renders one data row. Its cells are then
                // replaced by a single cell spanning three columns that shows the message.
                ds.Tables[1].Rows.Add(ds.Tables[1].NewRow());
                GridView2.DataSource = ds.Tables[1];
                GridView2.DataBind();

                GridView2.Rows[0].Cells.Clear();
                GridView2.Rows[0].Cells.Add(new TableCell());
                GridView2.Rows[0].Cells[0].ColumnSpan = 3;
                GridView2.Rows[0].Cells[0].Text = "No Records Found!";
                GridView2.Rows[0].Cells[0].HorizontalAlign = HorizontalAlign.Center;
                GridView2.Rows[0].Cells[0].ForeColor = System.Drawing.Color.Red;
            }
            // Because of this call, every caller of BindSummary also refreshes gridUserPercents
            // for the current store and month.
            BindUserPercents();      
        }

        /// <summary>
        /// Adds column 1 of at most the first three rows of table 0, treating DBNull as 0, and
        /// stores the sum in dr[1]. Example: values 100, DBNull and 50 give 150. A fourth row is
        /// not counted, and an empty table gives 0.
        /// </summary>
        private static void GetTotal(DataSet ds, DataRow dr)
        {
            decimal total = 0;

            if (ds.Tables[0].Rows.Count >= 1 && ds.Tables[0].Rows[0] != null)
            {
                total += (ds.Tables[0].Rows[0][1]) == DBNull.Value ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[0][1]);
            }

            if (ds.Tables[0].Rows.Count > 1 && ds.Tables[0].Rows[1] != null)
            {
                total += (ds.Tables[0].Rows[1][1]) == DBNull.Value ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[1][1]);
            }

            if (ds.Tables[0].Rows.Count > 2 && ds.Tables[0].Rows[2] != null)
            {
                total += (ds.Tables[0].Rows[2][1]) == DBNull.Value ? 0 : Convert.ToDecimal(ds.Tables[0].Rows[2][1]);
            }
            dr[1] = total;
        }

        /// <summary>
        /// Sums Rent over every row whose first column is not "All" in any letter case, skipping
        /// empty values, and writes the sum into the last row. Example: rents "10", "" and "5" give
        /// 15.
        /// </summary>
        private static void GetAllRentTotal(DataSet ds)
        {
            decimal rent = 0;
            foreach (DataRow data in ds.Tables[0].Rows)
            {
                if (data[0].ToString().ToUpper() != "ALL")
                {
                    if (data["rent"] != null && !string.IsNullOrEmpty(data["rent"].ToString()))
                    {
                        rent += Convert.ToDecimal(data["Rent"] != null ? data["Rent"] : 0);
                    }
                }
            }
            ds.Tables[0].Rows[ds.Tables[0].Rows.Count - 1]["Rent"] = rent;
        }

        /// <summary>
        /// For each rate row in table 2, it fetches sales for that row's date range in the
        /// categories APP, ACC and OTHER and multiplies them by BPPercent. Results from several
        /// ranges accumulate. For example, an APP total of 10000 at a rate of 0.05 adds 500 to
        /// appRent.
        /// </summary>
        private void GetRentTotal(DataSet ds, DataRow dr)
        {
            decimal appRent = 0;
            decimal accRent = 0;
            decimal otherRent = 0;
            decimal sumTotal = 0;
            if (ds.Tables[2] != null && ds.Tables[2].Rows.Count >= 1)
            {
                // Each rate row in table 2 triggers three stored procedure calls, one each for
                // APP, ACC and OTHER, so the number of queries grows with the number of rate
                // ranges.
                for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                {
                    DateTime firstDayOfMonth = new DateTime(Convert.ToInt16(ddlYear.SelectedValue), Convert.ToInt16(ddlMonth.SelectedValue), 1);

                    DateTime startDate = Convert.ToDateTime(ds.Tables[2].Rows[i]["StartDate"]).Date;
                    DateTime endDate = Convert.ToDateTime(ds.Tables[2].Rows[i]["EndDate"]).Date;
                    decimal Percent = Convert.ToDecimal(ds.Tables[2].Rows[i]["BPPercent"]);

                    SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnString"].ToString());
                    SqlCommand cmd = new SqlCommand("GetSumOfTotalByDates", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    DataSet ds2 = new DataSet();
                    int store;
                    // TryParse leaves store at 0 when the part before the comma is not an integer,
                    // so the queries then run for store code 0.
                    int.TryParse((this.ddl1.SelectedValue).Split(',')[0], out store);
                    cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = startDate;
                    cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = endDate;
                    cmd.Parameters.Add("@Store_Code", SqlDbType.VarChar).Value = store;
                    cmd.Parameters.Add("@Retail_Cat1", SqlDbType.VarChar).Value = "APP";
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    adapter.Fill(ds2);
                    // Reads Total from the first result row, counting DBNull as 0, multiplies it
                    // by this range's rate and adds it to the running sum. Example: a range at
                    // 0.05 with APP 10000 adds 500, a second range at 0.04 with APP 5000 adds 200,
                    // so appRent ends at 700.
                    appRent = appRent + ((ds2.Tables[0].Rows[0]["Total"] != DBNull.Value ? Convert.ToDecimal(ds2.Tables[0].Rows[0]["Total"]) : 0) * Percent);
                    // The same command is reused with only @Retail_Cat1 changed, so the dates and
                    // store stay the same. A fresh DataSet makes Tables[0] hold the new result
                    // rather than the earlier one.
                    ds2 = new DataSet();
                    cmd.Parameters["@Retail_Cat1"].Value = "ACC";
                    adapter = new SqlDataAdapter(cmd);
                    adapter.Fill(ds2);
                    accRent = accRent + ((ds2.Tables[0].Rows[0]["Total"] != DBNull.Value ? Convert.ToDecimal(ds2.Tables[0].Rows[0]["Total"]) : 0) * Percent);
                    ds2 = new DataSet();
                    cmd.Parameters["@Retail_Cat1"].Value = "OTHER";
                    adapter = new SqlDataAdapter(cmd);
                    adapter.Fill(ds2);
                    otherRent = otherRent + ((ds2.Tables[0].Rows[0]["Total"] != DBNull.Value ? Convert.ToDecimal(ds2.Tables[0].Rows[0]["Total"]) : 0) * Percent);
                }


                // Writes the rounded sums as text into column 2 of the matching category rows.
                // Under "#,###.##", 1234.567 becomes "1,234.57", and a zero sum becomes an empty
                // string because every digit placeholder is optional.
                foreach (DataRow rowData in ds.Tables[0].Rows)
                {
                    if (rowData["Retail_Cat1"].ToString() == "APP")
                    {
                        rowData[2] = Decimal.Round((appRent), 2).ToString("#,###.##");
                    }
                    if (rowData["Retail_Cat1"].ToString() == "ACC")
                    {
                        rowData[2] = Decimal.Round((accRent), 2).ToString("#,###.##");
                    }
                    if (rowData["Retail_Cat1"].ToString() == "OTHER")
                    {
                        rowData[2] = Decimal.Round((otherRent), 2).ToString("#,###.##");
                    }
                }
                // sumTotal is set only in this branch. Without rate rows it stays 0, so dr[2]
                // below receives an empty string.
                sumTotal = appRent + accRent + otherRent;
            }
            else
            {
                if (ds.Tables[2] != null && ds.Tables[2].Rows.Count >= 1)
                {
                    DateTime startDate = Convert.ToDateTime(ds.Tables[2].Rows[0]["StartDate"]);
                    DateTime endDate = Convert.ToDateTime(ds.Tables[2].Rows[0]["EndDate"]);
                    decimal Percent = Convert.ToDecimal(ds.Tables[2].Rows[0]["BPPercent"]);

                    foreach (DataRow rowData in ds.Tables[0].Rows)
                    {
                        decimal rent = Convert.ToDecimal(rowData["Total"]) * Percent;

                        rowData["Rent"] = rent;
                    }
                }
            }
            dr[2] = Decimal.Round(sumTotal, 2).ToString("#,###.##");

        }

        protected void ddl2_SelectedIndexChanged(object sender, EventArgs e)
        { }

        protected void ListView1_SelectedIndexChanged(object sender, EventArgs e)
        { }

        protected void SelectionModeCalendar_SelectionChanged(object sender, EventArgs e)
        {
            // The sender is cast to Calendar, and its current SelectedDate is appended to
            // selectedDates.
            selectedDates.Add(((Calendar)sender).SelectedDate);
                    }

        /// <summary>
        /// Runs once for every day cell the calendar renders, and each call runs its own
        /// Value_by_Transdate query for the store, that date and the ddl2 selection.
        /// </summary>
        protected void OutlookCalendar_DayRender(object sender, DayRenderEventArgs e)
        {

            SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnString"].ToString());
            SqlCommand cmd = new SqlCommand("Value_by_Transdate", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            DataSet ds = new DataSet();
            int store;
            int.TryParse(ddl1.SelectedValue.Split(',')[0], out store);
            cmd.Parameters.Add("@arg_store_code", SqlDbType.Int).Value = store;
            cmd.Parameters.Add("@arg_trans_date", SqlDbType.DateTime).Value = e.Day.Date;
            cmd.Parameters.Add("@arg_cat_type", SqlDbType.VarChar).Value = ddl2.SelectedValue;
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            adapter.Fill(ds);
            Table tb1 = new Table();
            string dropdown = ddl2.SelectedValue;
            // With ddl2 on All, only the row whose Column1 is "ALL" (any case) is shown. With
            // DETAIL, every row except that one is shown. Any other value shows nothing.
            foreach (DataRow drow in ds.Tables[0].Rows)
            {
                TableRow row = new TableRow();
                TableCell cel = new TableCell();
                if (drow["Column1"].ToString().ToUpper() == dropdown.ToUpper() && dropdown.ToUpper() == "ALL")
                {
                    Label l1 = new Label();
                    l1.Text = drow["Column1"] + ":";
                    l1.CssClass = "cal-text-left";

                    Label l2 = new Label();
                    // The {0:N} format adds group separators and uses the current culture's
                    // default number of decimal places.
                    l2.Text = string.Format("{0:N}", drow["Column2"]);
                    l2.CssClass = "cal-text-right";

                    cel.Controls.Add(l1);
                    cel.Controls.Add(l2);
                    row.Cells.Add(cel);
                    tb1.Rows.Add(row);
                }
                else if (dropdown.ToUpper() == "DETAIL")
                {
                    if (drow["Column1"].ToString().ToUpper() != "ALL")
                    {
                        Label l1 = new Label();
                        l1.Text = drow["Column1"] + ":";
                        l1.CssClass = "cal-text-left";

                        Label l2 = new Label();
                        l2.Text = string.Format("{0:N}", drow["Column2"]);
                        l2.CssClass = "cal-text-right";

                        cel.Controls.Add(l1);
                        cel.Controls.Add(l2);
                        row.Cells.Add(cel);
                        tb1.Rows.Add(row);
                    }

                }
            }
            // The table is appended to the day cell even when it has no rows.
            e.Cell.Controls.Add(tb1);
        }

        protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
        { }

        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the summary, then moves the calendar to the first day of the selected month
            // so its day cells and their queries cover that month.
            BindSummary();
            OutlookCalendar.VisibleDate = new DateTime(Convert.ToInt32(ddlYear.SelectedValue), Convert.ToInt32(ddlMonth.SelectedValue), 1);
        }

        protected void GridView1_SelectedIndexChanged1(object sender, EventArgs e)
        { }

        protected void GetSummary(object sender, EventArgs e)
        {
            // Does the same work as ddlMonth_SelectedIndexChanged, for the current dropdown
            // values.
            BindSummary();
            OutlookCalendar.VisibleDate = new DateTime(Convert.ToInt32(ddlYear.SelectedValue), Convert.ToInt32(ddlMonth.SelectedValue), 1);
        }

        protected void GridView1_SelectedIndexChanged2(object sender, EventArgs e)
        { }

        protected void gv_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "AddNew")
                {
                    // The new rate is read from the controls in the grid's footer row, which
                    // BindUserPercents fills with category choices.
                    TextBox fromDate = (TextBox)gridUserPercents.FooterRow.FindControl("txtFromDate");
                    TextBox endDate = (TextBox)gridUserPercents.FooterRow.FindControl("txtEndDate");
                    DropDownList category = (DropDownList)gridUserPercents.FooterRow.FindControl("ddlCategory");
                    TextBox userPercent = (TextBox)gridUserPercents.FooterRow.FindControl("txtUPercent");
                    TextBox comments = (TextBox)gridUserPercents.FooterRow.FindControl("txtComments");
                    string strQuery = "AddSPPercent";
                    // The parameters are passed by position. The percent text is appended after
                    // "0.", so "05" becomes "0.05", "15" becomes "0.15" and "5" becomes "0.5". The
                    // last two values are the constant 1 and the store code before the first
                    // comma.
                    object[] parameters = { fromDate.Text, endDate.Text, "0." + userPercent.Text, comments.Text, category.SelectedItem.ToString(), 1, ddl1.SelectedValue.Split(',')[0].ToString() };
                    System.Utility.DBMS.DBHelper.Add(strQuery, parameters);
                    // Reached only when the Add call returns without an exception; it registers
                    // message id S00001 as a client script.
                    System.Utility.UI.PageUtility.RegisterClientScriptBlockByMessageId(this, "S00001");
                    BindUserPercents();
                    this.BindSummary();
                }
            }
            catch (Exception exp)
            {
                // Any exception in the steps above is logged and its message code is shown through
                // a client script. The grids are not rebound in this case.
                string sMsgCode = System.Utility.Messaging.MessageUtility.LogAndGetMessageCode(exp);
                System.Utility.UI.PageUtility.RegisterClientScriptBlockByMessageId(this, sMsgCode);
            }
        }

        protected void gv_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // EditIndex is set before rebinding so the row renders in edit mode with its
            // gvddlCategory control. The dropdown is filled after the grid bind because the bind
            // recreates the row's controls.
            gridUserPercents.EditIndex = e.NewEditIndex;
            BindUserPercents();
            this.BindSummary();
            List<string> categories = new List<string>();
            categories.Add("ACC");
            categories.Add("APP");
            categories.Add("ALL");
            DropDownList category = (DropDownList)gridUserPercents.Rows[e.NewEditIndex].FindControl("gvddlCategory");
            category.DataSource = categories;
            category.DataBind();
        }

        protected void gv_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Setting the index to -1 leaves no row in edit mode once the grid is rebound.
            gridUserPercents.EditIndex = -1;
            BindUserPercents();
            this.BindSummary();
        }

        protected void gv_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

            try
            {
                // Reads the row's ID data key. If int.Parse fails below, the catch reports the
                // error and the row stays in edit mode.
                string percentID = gridUserPercents.DataKeys[e.RowIndex].Values["ID"].ToString();
                TextBox fromDate = (TextBox)gridUserPercents.Rows[e.RowIndex].FindControl("gvtxtFromDate");
                TextBox endDate = (TextBox)gridUserPercents.Rows[e.RowIndex].FindControl("gvtxtEndDate");
                DropDownList category = (DropDownList)gridUserPercents.Rows[e.RowIndex].FindControl("gvddlCategory");
                TextBox userPercent = (TextBox)gridUserPercents.Rows[e.RowIndex].FindControl("gvtxtUPercent");
                TextBox comments = (TextBox)gridUserPercents.Rows[e.RowIndex].FindControl("gvtxtComments");
                string strQuery = "UpdateSPPercent";
                // Uses the same layout as the add parameters, with the integer ID first, and the
                // same "0." prefix on the percent text.
                object[] parameters = { int.Parse(percentID), fromDate.Text, endDate.Text, "0." + userPercent.Text, comments.Text, category.SelectedItem.ToString(), 1, ddl1.SelectedValue.Split(',')[0].ToString() };
                System.Utility.DBMS.DBHelper.Add(strQuery, parameters);
                System.Utility.UI.PageUtility.RegisterClientScriptBlockByMessageId(this, "S00001");
                // Edit mode is cleared before rebinding, and only after a successful save.
                gridUserPercents.EditIndex = -1;
                BindUserPercents();
                this.BindSummary();
            }
            catch (Exception exp)
            {
                string sMsgCode = System.Utility.Messaging.MessageUtility.LogAndGetMessageCode(exp);
                System.Utility.UI.PageUtility.RegisterClientScriptBlockByMessageId(this, sMsgCode);
            }
        }

        protected void gv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string percentID;
            try
            {
                // The row to delete is identified by its ID data key, which is parsed to an
                // integer for DeleteSPPercent.
                percentID = gridUserPercents.DataKeys[e.RowIndex].Values["ID"].ToString();
                string strQuery = "DeleteSPPercent";
                object[] parameters = { int.Parse(percentID) };
                System.Utility.DBMS.DBHelper.Add(strQuery, parameters);
                System.Utility.UI.PageUtility.RegisterClientScriptBlockByMessageId(this, "S00001");
                BindUserPercents();
                this.BindSummary();
            }
            catch (Exception exp)
            {
                string sMsgCode = System.Utility.Messaging.MessageUtility.LogAndGetMessageCode(exp);
                System.Utility.UI.PageUtility.RegisterClientScriptBlockByMessageId(this, sMsgCode);
            }
        }

        protected void gv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new page index is set before rebinding so the grid shows that page.
            gridUserPercents.PageIndex = e.NewPageIndex;
            BindUserPercents();
            this.BindSummary();
        }

        /// <summary>
        /// Calls GetUsersPercent with the store code, month and year in that order, and binds the
        /// result to gridUserPercents.
        /// </summary>
        private void BindUserPercents()
        {
            string strQuery = "GetUsersPercent";
            DataSet UsersPercent = System.Utility.DBMS.DBHelper.GetDataTable(strQuery, new object[] { ddl1.SelectedValue.Split(',')[0].ToString(), ddlMonth.SelectedValue, ddlYear.SelectedValue });
            if (UsersPercent.Tables[0].Rows.Count > 0)
            {
                gridUserPercents.DataSource = UsersPercent;
                gridUserPercents.DataBind();
            }
            else
            {
                // For an empty result, a blank row is added so the grid renders. Its cells are
                // then merged into one spanning every grid column, which shows the message.
                UsersPercent.Tables[0].Rows.Add(UsersPercent.Tables[0].NewRow());
                gridUserPercents.DataSource = UsersPercent;
                gridUserPercents.DataBind();
                int columnscount = gridUserPercents.Columns.Count;
                gridUserPercents.Rows[0].Cells.Clear();
                gridUserPercents.Rows[0].Cells.Add(new TableCell());
                gridUserPercents.Rows[0].Cells[0].ColumnSpan = columnscount;
                gridUserPercents.Rows[0].Cells[0].Text = "No User Percents Found";
                gridUserPercents.Rows[0].Cells[0].ForeColor = System.Drawing.Color.Red;
                gridUserPercents.Rows[0].Cells[0].HorizontalAlign = HorizontalAlign.Center;
            }

            // The footer's category list is rebuilt on every bind because DataBind recreates the
            // footer controls, and gv_RowCommand reads its SelectedItem.
            DropDownList category = (DropDownList)gridUserPercents.FooterRow.FindControl("ddlCategory");
            List<string> categories = new List<string>();
            categories.Add("ACC");
            categories.Add("APP");
            categories.Add("ALL");
            category.DataSource = categories;
            category.DataBind();
        }
    }
}
