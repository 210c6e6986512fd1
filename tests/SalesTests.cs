/*
 * End-to-end tests of the sales pages: the Home summary of sales and rent by category, editing and
 * paging of rent rates, and target sales per term. They also cover fiscal periods, the sales
 * report with its export, and the date picker. Each test makes its own store with Site.NewStore
 * and writes its sales and rates through Site.Sale and Site.Sql, so its assertions see only its
 * own data. Fiscal periods, which belong to no store, get a random name or number instead.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ValvoVo.Tests
{
    public class SalesTests
    {
        /// <summary>
        /// Posts the Home form for one store, year and month, taking the posted field names from
        /// the current page. It returns the resulting page, and its defaults match the month of the
        /// test data.
        /// </summary>
        private static Page Summary(Site site, int store, string year = "2025", string month = "3")
        {
            var home = site.Current;
            return site.Post((home.Name("ddl1"), store.ToString()), (home.Name("ddlYear"), year), (home.Name("ddlMonth"), month),
                (home.Name("btnSummary"), "Get Summary"));
        }

        /// <summary>
        /// Gives the text of one calendar day: the inner table after that day's link with all tags
        /// and whitespace removed, so the cell reads like ALL:1,200.00. A day without sales gives
        /// empty text, as day 6 checks.
        /// </summary>
        private static string Day(Page page, int day) =>
            Regex.Replace(Regex.Match(page.Html, $">{day}</a><table>(.*?)</table>", RegexOptions.Singleline).Groups[1].Value, "<[^>]+>|\\s", "");

        [Fact]
        public void SummaryGivesEachCategorysTotalAndRentOfTheMonthAndTheCalendarItsDays()
        {
            int store = Site.NewStore();
            Site.Sale(store, "2025-03-05", "APP", 1000);
            Site.Sale(store, "2025-03-05", "ACC", 200);
            Site.Sale(store, "2025-03-10", "OTHER", 50);
            // This sale falls in the previous month and must not count.
            Site.Sale(store, "2025-02-28", "APP", 999);
            // Two rates in the month: the first one reaches into February and counts only from March 1.
            Site.Sql("INSERT INTO SPPercent (FromDate, ToDate, BPPercent, Category, Store_Code) VALUES " +
                     "('2025-02-20', '2025-03-05', 0.1, 'ALL', ?), ('2025-03-06', '2025-03-31', 0.05, 'ALL', ?)", store, store);
            var site = new Site();
            site.SignUp();
            var page = Summary(site, store);

            var rows = page.Rows("GridView1").Skip(1).ToList();
            // Rent traced: APP 1000 on day 5 at 0.1 gives 100, ACC 200 at 0.1 gives 20, and OTHER
            // 50 on day 10 at 0.05 gives 2.5. That makes 122.5 on sales of 1,250.
            Assert.Equal(new[] { "APP", "1,000.00", "100" }, rows[0]);
            Assert.Equal(new[] { "ACC", "200.00", "20" }, rows[1]);
            Assert.Equal(new[] { "OTHER", "50.00", "2.5" }, rows[2]);
            Assert.Equal(new[] { "All", "1,250.00", "122.5" }, rows[3]);
            // The header plus two rows.
            Assert.Equal(3, page.Rows("GridView2").Count);
            // In summary mode day 5 sums both categories under ALL (1000 + 200).
            Assert.Equal("ALL:1,200.00", Day(page, 5));
            Assert.Equal("", Day(page, 6));

            // Switching ddl2 to DETAIL lists day 5 per category, ACC before APP.
            page = site.PostBack(page.Name("ddl2"), "", (page.Name("ddl2"), "DETAIL"));
            Assert.Equal("ACC:200.00APP:1,000.00", Day(page, 5));
        }

        [Fact]
        public void RentRatesAreAddedEditedAndDeletedOnHome()
        {
            int store = Site.NewStore();
            Site.Sale(store, "2025-03-05", "APP", 1000);
            var site = new Site();
            site.SignUp();
            var page = Summary(site, store);
            Assert.Equal("No User Percents Found", page.Rows("gridUserPercents")[1][0]);
            Assert.Equal("No Records Found!", page.Rows("GridView2")[1][0]);
            // Row 4 is the All line after the header and the three category rows. Without a rate
            // its rent is 0.
            Assert.Equal(new[] { "All", "1,000.00", "0" }, page.Rows("GridView1")[4]);

            // The new rate is posted through lnkAdd. The from date in MM/dd/yyyy and the end date
            // in yyyy-MM-dd must both be accepted, and the typed 05 must be stored as 0.050000.
            page = site.PostBack(page.Link("lnkAdd"), "", (page.Name("txtFromDate"), "03/01/2025"), (page.Name("txtEndDate"), "2025-03-31"),
                (page.Name("ddlCategory"), "APP"), (page.Name("txtUPercent"), "05"), (page.Name("txtComments"), "first"));
            Assert.Equal("Saved successfully.", page.Alert);
            Assert.Equal(new[] { "03/01/2025", "03/31/2025", "APP", "0.050000", "first" }, page.Rows("gridUserPercents")[1][..5]);
            // 1000 × 0.05 gives 50.
            Assert.Equal("50", page.Rows("GridView1")[1][2]);

            page = site.PostBack(page.Link("lnkEdit"));
            // The edit row shows the percent as it was typed, not as stored.
            Assert.Contains("value=\"05\"", page.Html);
            page = site.PostBack(page.Link("lnkUpdate"), "", (page.Name("gvtxtUPercent"), "1"), (page.Name("gvddlCategory"), "ACC"),
                (page.Name("gvtxtComments"), "second"));
            // The typed 1 is stored as 0.100000, so the input is not a plain percentage: 05 became
            // 0.05 and 1 becomes 0.1.
            Assert.Equal(new[] { "03/01/2025", "03/31/2025", "ACC", "0.100000", "second" }, page.Rows("gridUserPercents")[1][..5]);
            Assert.Equal("100", page.Rows("GridView1")[1][2]);

            page = site.PostBack(page.Link("lnkDelete"));
            Assert.Equal("No User Percents Found", page.Rows("gridUserPercents")[1][0]);
            // Checked in the database directly; Site.Sql returns COUNT(*) as a long.
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM SPPercent WHERE Store_Code = ?", store));
        }

        [Fact]
        public void RentRatesPageByFive()
        {
            int store = Site.NewStore();
            // Six rates, one more than a page of five, so rate6 lands on page 2.
            for (int i = 1; i <= 6; i++)
                Site.Sql("INSERT INTO SPPercent (FromDate, ToDate, BPPercent, Comments, Category, Store_Code) VALUES ('2025-03-01', '2025-03-31', 0.01, ?, 'ALL', ?)", "rate" + i, store);
            var site = new Site();
            site.SignUp();
            var page = Summary(site, store);
            Assert.DoesNotContain("rate6", page.Html);
            // A raw postback with argument Page$2, the form ASP.NET GridView pager links use.
            page = site.PostBack("ctl00$MainContent$gridUserPercents", "Page$2");
            Assert.Equal("rate6", page.Rows("gridUserPercents")[1][4]);
        }

        [Fact]
        public void TargetSalesOfATermAreEditedWithRentFromTheRate()
        {
            int store = Site.NewStore();
            // A store without any rate, used at the end for the case with no term.
            int without = Site.NewStore();
            Site.Sql("INSERT INTO SPPercent (FromDate, ToDate, BPPercent, Category, Store_Code) VALUES ('2025-01-15', '2025-03-31', 0.05, 'ALL', ?), ('2025-07-01', '2025-08-31', 0.05, 'ALL', ?)", store, store);
            var site = new Site();
            site.SignUp();
            var page = site.Get("MasterTargetSales.aspx");
            page = site.PostBack(page.Name("DDStore"), "", (page.Name("DDStore"), store.ToString()));
            // The first term gives the header, one row per month from January to March, and a
            // total, five rows in all.
            Assert.Equal(new[] { "2025", "1", "", "0" }, page.Rows("gvTargetSales")[1]);
            Assert.Equal(5, page.Rows("gvTargetSales").Count);

            // Image buttons post their click position as .x and .y fields, and that is how the
            // server sees the button as clicked.
            page = site.Post((page.Name("btnEdit") + ".x", "1"), (page.Name("btnEdit") + ".y", "1"));
            var boxes = Regex.Matches(page.Html, "name=\"([^\"]*\\$txtgvTarSales)\"").Select(m => m.Groups[1].Value).ToArray();
            Assert.DoesNotContain("readonly", page.Html);
            // A blank February target must refuse the whole update: the generic alert shows and
            // nothing is stored for the store.
            page = site.Post((boxes[0], "1000"), (boxes[1], ""), (page.Name("btnUpdate") + ".x", "1"), (page.Name("btnUpdate") + ".y", "1"));
            Assert.Equal("Your request could not be completed. Please check the values and try again.", page.Alert);
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM TargetSales WHERE Store_Code = ?", store));
            page = site.Post((boxes[0], "1000"), (boxes[1], "2000"), (boxes[2], "3000"), (page.Name("btnUpdate") + ".x", "1"), (page.Name("btnUpdate") + ".y", "1"));
            var rows = page.Rows("gvTargetSales");
            // At 0.05, March 3000 gives 150.00 and the 6,000 total gives 300.00.
            Assert.Equal(new[] { "2025", "3", "", "150.00" }, rows[3]);
            Assert.Equal(new[] { "Total", "", "6,000.00", "300.00" }, rows[4]);
            Assert.Equal(2000m, Site.Sql("SELECT TargetSales FROM TargetSales WHERE Store_Code = ? AND StartDate = '2025-02-01' AND EndDate = '2025-02-28'", store));
            // The January target is stored from the term's start on the 15th, not from the first
            // of the month.
            Assert.Equal(1000m, Site.Sql("SELECT TargetSales FROM TargetSales WHERE Store_Code = ? AND StartDate = '2025-01-15'", store));

            // The second term's option value is read from the page, since only its label is known.
            string secondTerm = Regex.Match(page.Html, "<option value=\"([^\"]*)\">07/01/2025-08/31/2025<").Groups[1].Value;
            page = site.PostBack(page.Name("ddlTerms"), "", (page.Name("ddlTerms"), secondTerm));
            Assert.Equal(new[] { "2025", "7" }, page.Rows("gvTargetSales")[1][..2]);

            page = site.PostBack(page.Name("DDStore"), "", (page.Name("DDStore"), without.ToString()));
            Assert.Equal("Please select valid term", page.Rows("gvTargetSales")[1][0]);
        }

        [Fact]
        public void FiscalPeriodsAreAddedEditedAndDeleted()
        {
            // A random period name keeps this test's rows apart from other runs. The extra row
            // ending in k is a neighbour that must survive the delete.
            string period = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Site.Sql("INSERT INTO FiscalReport (FiscalYear, FiscalNumber, StartDate, EndDate, FiscalPeriod) VALUES (2031, 8, '2031-02-01', '2031-02-28', ?)", period + "k");
            var site = new Site();
            site.SignUp();
            var page = site.Get("FicsalReport.aspx");
            page = site.Post((page.Name("txtyear"), "2031"), (page.Name("txtfascalnum"), "7"), (page.Name("txtFISCALSTARTDATE"), "01/01/2031"),
                (page.Name("txtFISCALENDDATE"), "01/28/2031"), (page.Name("txtFISCALPERIOD"), period), (page.Name("Save") + ".x", "1"), (page.Name("Save") + ".y", "1"));
            Assert.Equal("Saved successfully.", page.Alert);
            // After the save the entry form is emptied, so no field still holds 2031.
            Assert.DoesNotContain("value=\"2031\"", page.Html);
            // The index among data rows is one less than the position in Rows, which includes the
            // header. It is the number the Edit$ argument needs.
            int index = page.Rows("grdList").FindIndex(r => r.Contains(period)) - 1;
            Assert.Equal(new[] { "2031", "7", period, "01/01/2031", "01/28/2031" }, page.Rows("grdList")[index + 1][..5]);

            page = site.PostBack("ctl00$MainContent$grdList", "Edit$" + index);
            // In edit mode the row's cells are text inputs in column order, so boxes[2] is the
            // period and boxes[4] the end date.
            var boxes = Regex.Matches(page.Html, "type=\"text\" value=\"[^\"]*\" name=\"([^\"]*grdList[^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
            // The Update link's event target is taken from its __doPostBack call, whose quotes
            // appear as &#39; in the markup.
            string update = Regex.Match(page.Html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">Update<").Groups[1].Value;
            page = site.PostBack(update, "", (boxes[2], period + "x"), (boxes[4], "01/31/2031"));
            Assert.Equal("Updated successfully.", page.Alert);
            Assert.Equal(new[] { "2031", "7", period + "x", "01/01/2031", "01/31/2031" }, page.Rows("grdList")[index + 1][..5]);

            // The row's markup is wrapped in a Page of its own, so Link finds this row's lnkDelete
            // and not the first one on the page.
            string row = Regex.Match(page.Html, $"<tr>(?:(?!</tr>).)*{period}x.*?</tr>", RegexOptions.Singleline).Value;
            var remaining = page.Rows("grdList").Where(r => !r.Contains(period + "x")).ToList();
            page = site.PostBack(new Page(page.Url, row, null).Link("lnkDelete"));
            Assert.Equal("Saved successfully.", page.Alert);
            Assert.Equal(remaining, page.Rows("grdList"));
            // The neighbour must still be listed, and no row with the edited name may remain in
            // the database.
            Assert.Contains(remaining, r => r.Contains(period + "k"));
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM FiscalReport WHERE FiscalPeriod = ?", period + "x"));

            // Cancel must empty a half-filled form.
            page = site.Post((page.Name("txtyear"), "2031"), (page.Name("Cancel") + ".x", "1"), (page.Name("Cancel") + ".y", "1"));
            Assert.DoesNotContain("value=\"2031\"", page.Html);
        }

        [Fact]
        public void SalesReportByMonthOrFiscalPeriodExportsAndOpensAStoreOnHome()
        {
            int store = Site.NewStore();
            // A random fiscal number keeps this period from clashing with ones already stored.
            int number = Random.Shared.Next(1000, 100000);
            Site.Sale(store, "2025-03-05", "APP", 100);
            Site.Sale(store, "2025-03-20", "ACC", 50);
            Site.Sql("INSERT INTO FiscalReport (FiscalYear, FiscalNumber, StartDate, EndDate, FiscalPeriod) VALUES (2025, ?, '2025-03-01', '2025-03-15', 'F')", number);
            var site = new Site();
            site.SignUp();
            var page = site.Get("SalesReport.aspx");
            Assert.Equal(DateTime.Now.Year.ToString(), page.Selected("ddlYear"));
            // Region and city filters both take the store number, matching the Region n and City n
            // names the export shows.
            var filter = new[] { (page.Name("ddlRegion"), store.ToString()), (page.Name("ddlCity"), store.ToString()) };

            page = site.Post(filter.Concat(new[] { (page.Name("ddlYear"), "2025"), (page.Name("ddlMonth"), "3"), (page.Name("btnSummary"), "Summary") }).ToArray());
            // After the store columns come APP 100.00, ACC 50.00, OTHER 0.00 and their sum,
            // 150.00.
            Assert.Equal(new[] { "Store " + store, store.ToString(), "Store " + store, "100.00", "50.00", "0.00", "150.00" }, page.Rows("grdList")[1]);

            // The export must answer with a tab-separated Report.xls attachment holding a line per
            // store and category.
            var export = site.Post((page.Name("ddlYear"), "2025"), (page.Name("ddlMonth"), "3"), (page.Name("btnExport"), "Export"));
            Assert.Equal("attachment; filename=Report.xls", export.Response.Content.Headers.ContentDisposition.ToString());
            Assert.StartsWith("Store_Code\tStore\t", export.Html);
            Assert.Contains($"{store}\tStore {store}\tRegion {store}\tCity {store}\tACC\t50.00\n", export.Html);

            site.Get("SalesReport.aspx");
            // Switches the report type to its second item. The postback target is the list's name
            // followed by $1.
            page = site.PostBack(site.Current.Name("rdlType") + "$1", "", (site.Current.Name("rdlType"), "2"));
            page = site.Post(filter.Concat(new[] { (page.Name("rdlType"), "2"), (page.Name("ddlFiscalYer"), "2025"), (page.Name("ddlFisclNum"), number.ToString()),
                (page.Name("btnSummary"), "Summary") }).ToArray());
            // The fiscal period covers days 1 to 15 of March, so only the APP sale on the 5th
            // counts: 100.00 instead of 150.00.
            Assert.Equal("100.00", page.Rows("grdList")[1][6]);

            // The store link must open Home with that store already chosen in ddl1.
            page = site.PostBack(page.Link("lnkStore"));
            Assert.Equal("/Home.aspx", page.Path);
            Assert.Equal(store.ToString(), page.Selected("ddl1"));
        }

        [Fact]
        public void DatePickerDaysHandTheirDateToTheOpener()
        {
            var site = new Site();
            site.SignUp();
            var page = site.Get("DatePicker.aspx?field=x");
            Assert.Contains("function fnSetDate(date)", page.Html);
            // Each day links today's date in M/d/yyyy through fnSetDate, with the quotes
            // HTML-encoded.
            Assert.Contains($"javascript:fnSetDate(&#39;{DateTime.Now:M/d/yyyy}&#39;)", page.Html);
        }
    }
}
