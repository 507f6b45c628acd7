/*
 * Tests the layout and report helpers of ReportUtils. They cover reading an id from a report title
 * and rewriting saved layout text so it loads against the current reporting assembly. They also
 * cover loading a report back from bytes, hiding and pruning bands, finding which columns of a row
 * type a layout names, and listing band rows. Layout text is built in memory, passed through the
 * helpers as UTF-8 bytes, and the results are checked as strings or band lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using DevExpress.XtraReports.UI;
using WELVOLIA.ReportUtils.DataStructures;
using Xunit;

namespace WELVOLIA.ReportUtils.Tests
{
    public class ReportUtilsTests
    {
        [Fact]
        public void ParseReportUrl_TakesTheIdBeforeTheColon()
        {
            // The id is the integer before the colon, and the title keeps the whole string.
            // Without a colon, or with a non-numeric prefix, the id is 0.
            Assert.Equal(new KeyValuePair<int, string>(12, "12:Sales"), ReportUtils.ParseReportUrl("12:Sales"));
            Assert.Equal(new KeyValuePair<int, string>(0, "Sales"), ReportUtils.ParseReportUrl("Sales"));
            Assert.Equal(new KeyValuePair<int, string>(0, "x:y"), ReportUtils.ParseReportUrl("x:y"));

            // BasicReportInfo and ReportInfo derive ID and Title from the title string the same
            // way ParseReportUrl does.
            var basic = new BasicReportInfo("12:Sales", "sub", PointF.Empty, "parent", 1);
            Assert.Equal(12, basic.ID);
            Assert.Equal("12:Sales", basic.Title);

            var info = new ReportInfo(new XtraReport(), "x:y", "sub", new PointF(1, 2), "parent", 1);
            Assert.Equal(0, info.ID);
            Assert.Equal("x:y", info.Title);
            info.ID = 12;
            // Reset drops the report and blanks Title and Url to empty strings, but keeps the ID
            // set just before.
            info.Reset();
            Assert.Null(info.Report);
            Assert.Equal("", info.Title);
            Assert.Equal("", info.Url);
            Assert.Equal(12, info.ID);
        }

        /// <summary>
        /// A saved layout with a type-info header, three references and an InitializeComponent
        /// body. {0} marks where the data set type name goes.
        /// </summary>
        const string Layout =
            "/// <XRTypeInfo>\n" +
            "///   <AssemblyFullName>DevExpress.XtraReports.v12.1, Version=12.1.5.0</AssemblyFullName>\n" +
            "///   <AssemblyLocation>C:\\old\\DevExpress.XtraReports.v12.1.dll</AssemblyLocation>\n" +
            "///   <TypeName>ESM.Reports.SalesReport</TypeName>\n" +
            "///   <References>\n" +
            "///     <Reference Path=\"C:\\ESM\\ESM.Client.dll\" />\n" +
            "///     <Reference Path=\"C:\\lib\\RemObjects.SDK.dll\" />\n" +
            "///     <Reference Path=\"C:\\lib\\System.Data.dll\" />\n" +
            "///   </References>\n" +
            "/// </XRTypeInfo>\n" +
            "        private void InitializeComponent() {\n" +
            "            this.Name = \"SalesReport\";\n" +
            "            this.Scripts.OnBeforePrint = \"SalesReport_BeforePrint\";\n" +
            "            this.ScriptsSource = \"private void SalesReport_BeforePrint() {}\";\n" +
            "            this.DataSource = ESMTables.Customer;\n" +
            "            this.DataMember = ESMTablesXPO.Orders;\n" +
            "            this.dsReport = new {0}();\n" +
            "        }\n";

        static string Fix(Func<byte[], byte[]> fix, string dataSetType)
        {
            // Fills the placeholder with Replace rather than string.Format, because the unmatched
            // braces of the method body would make Format throw. The text then passes through the
            // given rewrite as UTF-8 bytes and comes back as a string.
            return Encoding.UTF8.GetString(fix(Encoding.UTF8.GetBytes(Layout.Replace("{0}", dataSetType))));
        }

        [Fact]
        public void FixRepx_PointsTheLayoutAtTheLoadedAssemblyAndRenamesTheTables()
        {
            // Both rewrites must point the header at the loaded XtraReport assembly and blank its
            // location. They must keep only the System.Data reference, strip every line mentioning
            // Scripts and replace the report's own type name with plain XtraReport. The rest of
            // InitializeComponent stays intact.
            foreach (var fixedLayout in new[] { Fix(ReportUtils.FixRepxForClient, "DataSet"), Fix(ReportUtils.FixRepxForXPO, "DataSet") })
            {
                Assert.Contains("<AssemblyFullName>" + typeof(XtraReport).Assembly.FullName + "</AssemblyFullName>", fixedLayout);
                Assert.Contains("<AssemblyLocation></AssemblyLocation>", fixedLayout);
                Assert.DoesNotContain("ESM.Client.dll", fixedLayout);
                Assert.DoesNotContain("RemObjects", fixedLayout);
                Assert.Contains("System.Data.dll", fixedLayout);
                Assert.DoesNotContain("Scripts", fixedLayout);
                Assert.Contains("<TypeName>DevExpress.XtraReports.UI.XtraReport</TypeName>", fixedLayout);
                Assert.Contains("this.Name = \"SalesReport\";", fixedLayout);
                Assert.Contains("this.dsReport = new DataSet();", fixedLayout);
            }
            // The rewrites differ only in the table prefix. The client one turns the XPO-suffixed
            // prefix into the plain one, the XPO one does the reverse, so both lines end up
            // sharing a prefix.
            Assert.Contains("this.DataSource = ESMTables.Customer;\n            this.DataMember = ESMTables.Orders;",
                Fix(ReportUtils.FixRepxForClient, "DataSet"));
            Assert.Contains("this.DataSource = ESMTablesXPO.Customer;\n            this.DataMember = ESMTablesXPO.Orders;",
                Fix(ReportUtils.FixRepxForXPO, "DataSet"));
        }

        [Fact]
        public void FixRepx_DropsTheDataSetLinesOfAClientDataSetLayout()
        {
            // When the layout names the client data set type, every line mentioning dsReport is
            // removed, while the DataSource line stays.
            var fixedLayout = Fix(ReportUtils.FixRepxForClient, "ESMClientDataSet");
            Assert.DoesNotContain("dsReport", fixedLayout);
            Assert.Contains("this.DataSource = ESMTables.Customer;", fixedLayout);
        }

        [Fact]
        public void GetXtraReport_LoadsTheSavedBytesBackAsAnEqualReport()
        {
            var report = TestReports.Sales("[ReportItems].[xrLabel1].[Tag]");
            // Hiding the first band checks that Visible survives the save and load.
            report.Bands[0].Visible = false;
            var bytes = report.GetReportAsBytes();

            var loaded = ReportUtils.GetXtraReport(bytes);

            Assert.Equal(report.Bands.Select(band => band.GetType()), loaded.Bands.Select(band => band.GetType()));
            Assert.False(loaded.Bands[0].Visible);
            Assert.Equal("Region", ((GroupHeaderBand)loaded.Bands[1]).GroupFields.Single().FieldName);
            var footerLabels = loaded.Bands[3].AllControls<XRLabel>().ToList();
            Assert.Equal("amount", footerLabels[0].Summary.FieldName);
            Assert.Equal("[ReportItems].[xrLabel1].[Tag]", footerLabels[1].Expression);
            // The reloaded report saves to exactly the same bytes, so the round trip loses nothing
            // the layout records.
            Assert.Equal(bytes, loaded.GetReportAsBytes());
        }

        [Fact]
        public void SuppressedBands_HidesTheListedBandsAndRemovesFullyHiddenGroups()
        {
            // Positions 0 to 5 are: page header, group 0 header, a hidden detail, group 0 footer,
            // group 1 header, group 1 footer.
            var report = new XtraReport();
            report.Bands.Add(new PageHeaderBand());
            report.Bands.Add(new GroupHeaderBand { Level = 0 });
            report.Bands.Add(new DetailBand { Visible = false });
            report.Bands.Add(new GroupFooterBand { Level = 0 });
            report.Bands.Add(new GroupHeaderBand { Level = 1 });
            report.Bands.Add(new GroupFooterBand { Level = 1 });

            // Indices are positions before any removal. 1 and 3 cover both bands of group 0, so
            // that group is removed. 4 hides only group 1's header, while its footer is not
            // listed.
            ReportUtils.SuppressedBands(report, new List<int> { 1, 3, 4 });

            // Group 0 is gone; group 1 stays because its footer is still shown.
            Assert.Equal(new[] { typeof(PageHeaderBand), typeof(DetailBand), typeof(GroupHeaderBand), typeof(GroupFooterBand) },
                report.Bands.Select(band => band.GetType()));
            // Bands not listed come out visible, including the detail that started hidden.
            Assert.Equal(new[] { true, true, false, true }, report.Bands.Select(band => band.Visible));
            Assert.Equal(1, ((GroupHeaderBand)report.Bands[2]).Level);
        }

        /// <summary>
        /// Row type that the column search matches against. label has only a getter.
        /// </summary>
        public class Customer
        {
            public int cust_id { get; set; }
            public string name { get; set; }
            public string city { get; set; }
            public int notes_key { get; set; }
            public decimal balance { get; set; }
            public string label { get { return ""; } }
        }

        /// <summary>
        /// Writes one string resource under the key xrLabel2.Text into a .resources stream and
        /// returns it as Base64, ready to place inside a Resource element of the layout.
        /// </summary>
        static string ResourceText(string value)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new ResourceWriter(stream))
                {
                    writer.AddResource("xrLabel2.Text", value);
                    // Generate writes the resource data to the stream, so it must run before
                    // ToArray reads the bytes.
                    writer.Generate();
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        [Fact]
        public void GetReferencedColumns_FindsTheColumnsThatTheLayoutAndItsResourcesName()
        {
            var layout = "this.xrLabel1.Expression = \"[NAME]\";\n" +
                         "/// <Resources>\n" +
                         "///   <Resource Culture=\"en\">" + ResourceText("Balance due") + "</Resource>\n" +
                         "/// </Resources>\n";

            // Names match regardless of case: [NAME] picks name and the resource text Balance due
            // picks balance. city, named nowhere, is left out. cust_id and notes_key come back
            // without being named, and the result follows Customer's declaration order.
            var columns = ReportUtils.GetReferencedColumns(Encoding.UTF8.GetBytes(layout), typeof(Customer), true);

            Assert.Equal(new[] { "cust_id", "name", "notes_key", "balance" }, columns);
        }

        [Fact]
        public void GetReferencedColumns_WithoutResourcesTakesTheLayoutText()
        {
            var layout = "this.xrLabel1.Expression = [City] + \" \" + [label];";

            // With the resource flag false, the plain layout text is searched. [City] matches
            // city, but label is not returned even though it is named.
            var columns = ReportUtils.GetReferencedColumns(Encoding.UTF8.GetBytes(layout), typeof(Customer), false);

            Assert.Equal(new[] { "cust_id", "city", "notes_key" }, columns);
        }

        [Fact]
        public void GetReportBandInfo_ListsTheBandsButMarginsInBandsOrder()
        {
            // Margin bands sit at both ends, with two group levels and a hidden page header added
            // last.
            var report = new XtraReport();
            report.Bands.Add(new TopMarginBand());
            report.Bands.Add(new DetailBand());
            report.Bands.Add(new GroupHeaderBand { Level = 0, GroupFields = { new GroupField("Region"), new GroupField("City") } });
            report.Bands.Add(new GroupHeaderBand { Level = 1, GroupFields = { new GroupField("Country") } });
            report.Bands.Add(new GroupFooterBand { Level = 0 });
            report.Bands.Add(new PageHeaderBand { Visible = false });
            report.Bands.Add(new BottomMarginBand());

            // The callback maps each band type name to the listed name. Passing null keeps the
            // plain type name, as the last assertion checks.
            var rows = ReportUtils.GetReportBandInfo(report, name => "Band " + name);

            // Ids run from 1 in Bands order with both margins skipped.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, rows.Select(row => row.ro_id));
            Assert.Equal(new[] { "Band DetailBand", "Band GroupHeaderBand", "Band GroupHeaderBand", "Band GroupFooterBand", "Band PageHeaderBand" },
                rows.Select(row => row.ro_band_name));
            // The level 0 footer repeats its header's group fields joined by a comma and space.
            // Bands outside any group get an empty string.
            Assert.Equal(new[] { "", "Region, City", "Country", "Region, City", "" }, rows.Select(row => row.ro_group_by));
            Assert.Equal(new[] { 5, 4, 3, 6, 2 }, rows.Select(row => row.ro_sort_order));
            // Only group bands carry a level. Default visibility follows each band's Visible, so
            // the hidden page header reads false.
            Assert.Equal(new int?[] { null, 0, 1, 0, null }, rows.Select(row => row.ro_group_level));
            Assert.Equal(new[] { true, true, true, true, false }, rows.Select(row => row.ro_band_default_visible));
            Assert.Equal("DetailBand", ReportUtils.GetReportBandInfo(report, null)[0].ro_band_name);
        }
    }
}
