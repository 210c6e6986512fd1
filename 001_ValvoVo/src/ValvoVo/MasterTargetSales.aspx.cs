/*
 * Lets a user view and edit monthly sales targets for one store over a chosen term. Stores fill
 * DDStore. Each store's terms fill ddlTerms, with the term text (a start and an end date joined by
 * '-') as the item text and BPPercent as its value. buildTable splits a term into its two dates
 * and walks it month by month; for each month buildRow asks the database for the stored target and
 * falls back to zeros. Edit makes the grid's text boxes writable and locks both lists. Update
 * checks every box, saves each month with a rent derived from BPPercent, then reloads the grid
 * from the database.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using System.Utility.DBMS;
using System.Drawing;

namespace ValvoVo
{
    public class MasterTargetSales : System.Web.UI.Page
    {
        protected Label lblStore;
        protected DropDownList DDStore;
        protected Label Label1;
        protected DropDownList ddlTerms;
        protected ImageButton btnEdit;
        protected ImageButton btnUpdate;
        protected ImageButton btnCancel;
        protected GridView gvTargetSales;

        /// <summary>
        /// Running sums filled by gvts_OnRowDataBound while the grid binds. ASP.NET creates a new
        /// page object for every request, so both start at zero each time.
        /// </summary>
        protected decimal total = 0, totalRent = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lists are loaded only on the first request; postbacks rely on view state to keep
            // them.
            if (!IsPostBack)
            {
                DataSet dsGetAllStores = new DataSet();
                DataSet ds = new DataSet();
                // The connection string comes from the appSettings key DBConnString.
                // SqlDataAdapter.Fill opens and closes the connection itself.
                SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["DBConnString"].ToString());
                SqlCommand cmd = new SqlCommand("SP_RetrieveStore", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dsGetAllStores);
                // Later code uses only the part of the value before the first comma. A value of
                // '12' and a value of '12,x' both yield '12'.
                DDStore.DataSource = dsGetAllStores.Tables[0];
                DDStore.DataValueField = "Store_code";
                DDStore.DataTextField = "Store";
                DDStore.DataBind();
                // Only the first store's terms are loaded, because after binding DDStore shows its
                // first item as selected.
                if (dsGetAllStores.Tables[0].Rows.Count > 0)
                {
                    ds = DBHelper.GetDataTable("SP_BPPvalues1", dsGetAllStores.Tables[0].Rows[0]["Store_code"].ToString());
                    ddlTerms.DataSource = ds.Tables[0];
                    ddlTerms.DataTextField = "term";
                    // BPPercent becomes the item value. getRent uses it as the multiplier for
                    // target sales.
                    ddlTerms.DataValueField = "BPPercent";
                    ddlTerms.DataBind();
                }
                // ds is still an empty DataSet when there are no stores. The Tables.Count check
                // stops the code from indexing a table that does not exist.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The term text is split on '-', and only terms[0] and terms[1] are used. The
                    // two date strings must therefore contain no '-' themselves. The store's first
                    // term is shown initially.
                    string[] terms = ds.Tables[0].Rows[0]["term"].ToString().Split('-');
                    string stDate = terms[0];
                    string endDate = terms[1];
                    buildTable(stDate, endDate);
                }
            }
        }

        /// <summary>
        /// Reloads ddlTerms for the selected store and rebuilds the grid for that store's first
        /// term. If the store has no terms, it binds a single placeholder row to show a message and
        /// turns editing off.
        /// </summary>
        protected void getThisTerms(object sender, EventArgs e)
        {
            DataSet dst = DBHelper.GetDataTable("SP_BPPvalues1", DDStore.SelectedValue.Split(',')[0].ToString());
            ddlTerms.DataSource = dst.Tables[0];
            ddlTerms.DataTextField = "term";
            ddlTerms.DataValueField = "BPPercent";
            ddlTerms.DataBind();
            if (dst.Tables[0].Rows.Count > 0)
            {
                // Here the column is read as "Term", while Page_Load uses "term". DataRow lookup
                // by name ignores case when the name is unique, so both forms reach the same
                // column.
                string[] terms = dst.Tables[0].Rows[0]["Term"].ToString().Split('-');
                string stDate = terms[0];
                string endDate = terms[1];
                buildTable(stDate, endDate);
                btnEdit.Enabled = true;
            }
            else
            {
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("ID"));
                dt.Columns.Add(new DataColumn("tYear"));
                dt.Columns.Add(new DataColumn("tMonth"));
                dt.Columns.Add(new DataColumn("TargetSales"));
                dt.Columns.Add(new DataColumn("TargetRent"));
                // One empty row is needed so the GridView renders a row whose cells can then be
                // replaced by the message.
                dt.Rows.Add(dt.NewRow());
                gvTargetSales.DataSource = dt;
                gvTargetSales.DataBind();
                gvTargetSales.Rows[0].Cells.Clear();
                gvTargetSales.Rows[0].Cells.Add(new TableCell());
                gvTargetSales.Rows[0].Cells[0].ColumnSpan = 4;
                gvTargetSales.Rows[0].Cells[0].HorizontalAlign = HorizontalAlign.Center;
                gvTargetSales.Rows[0].Cells[0].Text = "Please select valid term";
                gvTargetSales.Rows[0].Cells[0].ForeColor = Color.Red;
                // With Edit disabled, Edit_TargetSales cannot be started while there is no term to
                // save against.
                btnEdit.Enabled = false;
            }
        }

        /// <summary>
        /// Produces one grid row per calendar month, from the start date's month to the end date's
        /// month inclusive. Example: a term from month 3 of one year to month 2 of the next gives
        /// months 3 to 12 (10 rows). Then startYear moves on and months 1 to 2 follow (2 rows), for
        /// 12 rows with IDs 0 to 11.
        /// </summary>
        private void buildTable(string stDate, string endDate)
        {
            int startMonth = Convert.ToDateTime(stDate).Month;
            int startYear = Convert.ToDateTime(stDate).Year;

            int endMonth = Convert.ToDateTime(endDate).Month;
            int endYear = Convert.ToDateTime(endDate).Year;
            // tblindex is passed by ref, so buildRow numbers the rows 0, 1, 2 and so on without
            // restarting at a year boundary.
            int tblindex = 0;
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("ID"));
            dt.Columns.Add(new DataColumn("tYear"));
            dt.Columns.Add(new DataColumn("tMonth"));
            dt.Columns.Add(new DataColumn("TargetSales"));
            dt.Columns.Add(new DataColumn("TargetRent"));
            // i and startYear advance together, and the loop ends through the break once startYear
            // reaches endYear. If the start year is after the end year, the body never runs. In a
            // single year, a start month after the end month gives no rows. In both cases the grid
            // binds empty.
            for (int i = startYear; i <= endYear; i++)
            {
                if (startYear == endYear)
                {
                    for (int j = startMonth; j <= endMonth; j++)
                    {
                        DataRow dr = dt.NewRow();
                        buildRow(startYear, j, ref tblindex, stDate, endDate, dr, dt);
                    }
                    break;
                }
                else
                {
                    for (int j = startMonth; j <= 12; j++)
                    {
                        DataRow dr = dt.NewRow();
                        buildRow(startYear, j, ref tblindex, stDate, endDate, dr, dt);
                    }
                    startMonth = 1;
                    startYear = startYear + 1;
                }
            }
            // Binding fires gvts_OnRowDataBound for every data row and then for the footer, which
            // is how the totals get filled.
            gvTargetSales.DataSource = dt;
            gvTargetSales.DataBind();
        }

        /// <summary>
        /// Fills dr for one month. The start and end dates are clipped to the term in its first and
        /// last months and cover the whole month otherwise. GetUserTargetSales is queried for the
        /// selected store and that range. The first returned row supplies year, month, sales and
        /// rent; with no rows the month shows the given year and month with zeros. The row is then
        /// appended and the shared index advanced.
        /// </summary>
        private void buildRow(int year, int month, ref int tblindex, string stDate, string endDate, DataRow dr, DataTable dt)
        {
            DateTime startDate = getStartDate(year, month, stDate);
            DateTime eDate = getEndDate(year, month, endDate);
            DataSet ds = DBHelper.GetDataTable("GetUserTargetSales", DDStore.SelectedValue.Split(',')[0], startDate, eDate);
            if (ds.Tables[0].Rows.Count > 0)
            {
                dr["ID"] = tblindex;
                dr["tYear"] = ds.Tables[0].Rows[0]["tYear"];
                dr["tMonth"] = ds.Tables[0].Rows[0]["tMonth"];
                dr["TargetSales"] = ds.Tables[0].Rows[0]["TargetSales"];
                dr["TargetRent"] = ds.Tables[0].Rows[0]["TargetRent"];
            }
            else
            {
                dr["ID"] = tblindex;
                dr["tYear"] = year;
                dr["tMonth"] = month;
                dr["TargetSales"] = "0";
                dr["TargetRent"] = "0";
            }
            dt.Rows.Add(dr);
            tblindex++;
        }

        /// <summary>
        /// Returns the term's own end date for the term's final month. For any other month it
        /// returns that month's last day: day 1, plus one month, minus one day. Example: month 2 of
        /// a non-leap year goes to day 1 of month 3, then back to day 28 of month 2.
        /// </summary>
        private DateTime getEndDate(int year, int month, string endDate)
        {
            DateTime eDate;
            if (year == Convert.ToDateTime(endDate).Year && month == Convert.ToDateTime(endDate).Month)
            {
                eDate = Convert.ToDateTime(endDate);
            }
            else
            {
                eDate = new DateTime(year, month, 1);
                eDate = eDate.AddMonths(1);
                // eDate.Day is always 1 at this point, so this subtracts exactly one day.
                eDate = eDate.AddDays(-(eDate.Day));
            }
            return eDate;
        }

        /// <summary>
        /// Returns the term's start date for the term's first month and day 1 for any later month.
        /// Only the first month can therefore begin mid-month.
        /// </summary>
        private DateTime getStartDate(int year, int month, string stDate)
        {
            if (year == Convert.ToDateTime(stDate).Year && month == Convert.ToDateTime(stDate).Month)
            {
                return Convert.ToDateTime(stDate);
            }
            else
            {
                return new DateTime(year, month, 1);
            }
        }

        /// <summary>
        /// Rebuilds the grid for the chosen term. It uses the item's text, because the value holds
        /// BPPercent rather than the dates.
        /// </summary>
        protected void ddlTerms_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedTerm = ddlTerms.SelectedItem.ToString();
            string[] terms = selectedTerm.Split('-');
            string stDate = terms[0];
            string endDate = terms[1];
            buildTable(stDate, endDate);
        }

        /// <summary>
        /// Puts the grid into edit mode by swapping which buttons are visible and making every
        /// txtgvTarSales box writable. Both lists are locked so the store and the term cannot
        /// change before Update reads them.
        /// </summary>
        protected void Edit_TargetSales(object sender, EventArgs e)
        {
            btnEdit.Visible = false;
            btnUpdate.Visible = true;
            btnCancel.Visible = true;
            DDStore.Enabled = false;
            ddlTerms.Enabled = false;
            for (int i = 0; i < gvTargetSales.Rows.Count; i++)
            {
                TextBox txtgvTargetSales = (TextBox)gvTargetSales.Rows[i].FindControl("txtgvTarSales");
                txtgvTargetSales.CssClass = "text-left";
                txtgvTargetSales.ReadOnly = false;
            }
        }

        protected void Update_TargetSales(object sender, EventArgs e)
        {
            // Every box is checked before anything is saved, so one row that fails to parse means
            // nothing is written. In that case the page shows message GE0002 and stays in edit
            // mode.
            foreach (GridViewRow row in gvTargetSales.Rows)
            {
                decimal value;
                if (!decimal.TryParse(((TextBox)row.FindControl("txtgvTarSales")).Text, out value))
                {
                    System.Utility.UI.PageUtility.RegisterClientScriptBlockByMessageId(this, "GE0002");
                    return;
                }
            }
            btnUpdate.Visible = false;
            btnCancel.Visible = false;
            btnEdit.Visible = true;
            string selectedTerm = ddlTerms.SelectedItem.ToString();
            string[] terms = selectedTerm.Split('-');
            string stDate = terms[0];
            string endDate = terms[1];
            for (int i = 0; i < gvTargetSales.Rows.Count; i++)
            {
                TextBox txtgvTargetSales = (TextBox)gvTargetSales.Rows[i].FindControl("txtgvTarSales");
                // This text has already passed decimal.TryParse above under the same culture.
                decimal tSales = Convert.ToDecimal(txtgvTargetSales.Text);
                decimal rent = getRent(tSales);
                Label lblyear = (Label)gvTargetSales.Rows[i].FindControl("lblgvYear");
                Label lblmonth = (Label)gvTargetSales.Rows[i].FindControl("lblgvMonth");
                // Year and month come from the row's labels, so the saved range matches the one
                // buildRow used when loading that month.
                DateTime startDate = getStartDate(int.Parse(lblyear.Text), int.Parse(lblmonth.Text), stDate);
                DateTime eDate = getEndDate(int.Parse(lblyear.Text), int.Parse(lblmonth.Text), endDate);
                DBHelper.Add("AddUserTargetSales", tSales, rent, startDate, eDate, ddlTerms.SelectedValue.Split(',')[0], DDStore.SelectedValue.Split(',')[0]);
                txtgvTargetSales.ReadOnly = true;
                txtgvTargetSales.CssClass = "text-right";
            }
            // Reloading from the database shows what was saved and recomputes the footer totals.
            buildTable(stDate, endDate);
            DDStore.Enabled = true;
            ddlTerms.Enabled = true;
        }

        /// <summary>
        /// Rent is target sales times the selected term's BPPercent. For example, sales of 1000
        /// with a value of 0.05 give 50. A value that does not parse as a decimal throws.
        /// </summary>
        private decimal getRent(decimal tSales)
        {
            return tSales * Convert.ToDecimal(ddlTerms.SelectedValue.Split(',')[0]);
        }

        /// <summary>
        /// Drops any edits by rebuilding the grid from the database, which brings back read-only
        /// boxes, then unlocks both lists.
        /// </summary>
        protected void Cancel_TargetSales(object sender, EventArgs e)
        {
            btnUpdate.Visible = false;
            btnCancel.Visible = false;
            btnEdit.Visible = true;
            string selectedTerm = ddlTerms.SelectedItem.ToString();
            string[] terms = selectedTerm.Split('-');
            string stDate = terms[0];
            string endDate = terms[1];
            buildTable(stDate, endDate);
            DDStore.Enabled = true;
            ddlTerms.Enabled = true;
        }

        /// <summary>
        /// Adds TargetSales and TargetRent from each data row, counting DBNull as 0. It then writes
        /// both sums into the footer labels. The footer is bound after all data rows, so the sums
        /// are complete by then. The "N" format adds group separators and two decimals in the
        /// current culture.
        /// </summary>
        protected void gvts_OnRowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                total += DataBinder.Eval(e.Row.DataItem, "TargetSales") == DBNull.Value ? 0 : Convert.ToDecimal(DataBinder.Eval(e.Row.DataItem, "TargetSales"));
                totalRent += DataBinder.Eval(e.Row.DataItem, "TargetRent") == DBNull.Value ? 0 : Convert.ToDecimal(DataBinder.Eval(e.Row.DataItem, "TargetRent"));
            }
            if (e.Row.RowType == DataControlRowType.Footer)
            {
                Label TotalTSales = (Label)e.Row.FindControl("lblTotalTSales");
                TotalTSales.Text = total.ToString("N", System.Globalization.CultureInfo.CurrentCulture);
                Label TotalRent = (Label)e.Row.FindControl("lblTotalTRent");
                TotalRent.Text = totalRent.ToString("N", System.Globalization.CultureInfo.CurrentCulture);
            }
        }
    }
}
