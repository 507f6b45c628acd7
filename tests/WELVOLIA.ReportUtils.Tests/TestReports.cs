/*
 * Builds the small in-memory sales report shared by the tag helper and report utility tests.
 */
using System.Data;
using DevExpress.XtraReports.UI;

namespace WELVOLIA.ReportUtils.Tests
{
    static class TestReports
    {
        /// <summary>
        /// Sales by region: the group footer's xrLabel1 sums amount over the rows (10 and 20.5),
        /// xrLabel2 shows the given expression.
        /// </summary>
        public static XtraReport Sales(string footerExpression)
        {
            var table = new DataTable();
            table.Columns.Add("Region");
            table.Columns.Add("amount", typeof(decimal));
            table.Rows.Add("North", 10m);
            // Both rows share one region, so the report has a single group, and its footer sum is
            // 10 + 20.5 = 30.5.
            table.Rows.Add("North", 20.5m);

            // xrLabel1 starts with Tag old. The tag helper test expects it unchanged when no
            // handler is attached.
            var total = new XRLabel { Name = "xrLabel1", Tag = "old" };
            total.Summary.FieldName = "amount";
            var report = new XtraReport { Name = "Sales", DataSource = table };
            // Band order is fixed as top margin, group header, detail, group footer, bottom
            // margin. Tests index into it, such as Bands[3] for the footer.
            report.Bands.Add(new TopMarginBand());
            report.Bands.Add(new GroupHeaderBand { Level = 0, GroupFields = { new GroupField("Region") } });
            report.Bands.Add(new DetailBand { Controls = { new XRLabel { Name = "xrLabel3", Expression = "[amount]" } } });
            report.Bands.Add(new GroupFooterBand { Level = 0, Controls = { total, new XRLabel { Name = "xrLabel2", Expression = footerExpression } } });
            report.Bands.Add(new BottomMarginBand());
            return report;
        }
    }
}
