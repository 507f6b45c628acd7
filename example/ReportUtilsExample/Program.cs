/*
 * Runs the library's report helpers once each, the way a host application would, and prints each
 * result to the console. It first fills the static GL period cache and then calls the custom
 * report functions, which read that cache. Next it builds a small grouped report, lists and
 * suppresses its bands, and loads the report back from its saved bytes. It ends by rewriting a
 * layout text and round-tripping a print link's page settings through a compressed temporary file.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UserDesigner;
using WELVOLIA.ReportUtils;
using WELVOLIA.ReportUtils.CustomReportFunctions;
using WELVOLIA.ReportUtils.DataStructures;

namespace ReportUtilsExample
{
    /// <summary>
    /// Calls the library the way an application that runs XtraReports does, and prints each result.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Runs before GetBrowsableProperties so that its effect is already in place when the
            // panel lists the report's properties.
            ReportStartup.HideUnwantedDesignerProperties();
            Console.WriteLine("Report properties in the designer: " +
                string.Join(", ", new XRDesignPanel().GetBrowsableProperties(new XtraReport())));

            // The application fills the GL period cache from its database before reports run.
            for (byte period = 1; period <= 12; period++)
            {
                // Keys are (fiscal year id, period, entity 1). Id 15 starts on 2022-04-01, so its
                // period 12 is 2023-03-01, and id 16 period 11 is 2023-04-01 plus 10 months, or
                // 2024-02-01.
                GetGLPeriodStartDate.AllValuesDict[Tuple.Create(15, period, 1)] = new DateTime(2022, 4, 1).AddMonths(period - 1);
                GetGLPeriodStartDate.AllValuesDict[Tuple.Create(16, period, 1)] = new DateTime(2023, 4, 1).AddMonths(period - 1);
            }
            Console.WriteLine("SafeDivide(200, 25) = " + new SafeDivide().Evaluate(200, 25));
            Console.WriteLine("DateToString(2022-02-07, 'MMMM yyyy', 'fr') = " +
                new DateToString().Evaluate(new DateTime(2022, 2, 7), "MMMM yyyy", "fr"));
            // Entity 1's 24 periods are sorted by year and then period, which puts (16, 11) at
            // index 22. Moving back 2 reaches index 20, which is (16, 9): 2023-04-01 plus 8
            // months, or 2023-12-01.
            Console.WriteLine("GetGLPeriodStartDate(16, 11, 1, -2) = " +
                ((DateTime)new GetGLPeriodStartDate().Evaluate(16, 11, 1, -2)).ToString("yyyy-MM-dd"));

            // The bands are added in print order, so list positions 0 to 4 are top margin, group
            // header, detail, group footer and bottom margin.
            var report = new XtraReport { Name = "Sales" };
            report.Bands.Add(new TopMarginBand());
            report.Bands.Add(new GroupHeaderBand { Level = 0, GroupFields = { new GroupField("Region") } });
            report.Bands.Add(new DetailBand { Controls = { new XRLabel { Name = "xrLabel1", Expression = "[amount]" } } });
            report.Bands.Add(new GroupFooterBand { Level = 0 });
            report.Bands.Add(new BottomMarginBand());
            Console.WriteLine("Bands (ro_id, name, group by, sort order, level, visible):");
            foreach (var band in ReportUtils.GetReportBandInfo(report, null))
            {
                Console.WriteLine("  {0}, {1}, '{2}', {3}, {4}, {5}", band.ro_id, band.ro_band_name, band.ro_group_by,
                    band.ro_sort_order, band.ro_group_level?.ToString() ?? "null", band.ro_band_default_visible);
            }
            // With the bands added above, positions 1 and 3 are the Region group header and its
            // footer.
            ReportUtils.SuppressedBands(report, new List<int> { 1, 3 });
            Console.WriteLine("After suppressing the Region group: " + string.Join(", ", report.Bands.Select(band => band.GetType().Name)));
            // Round trip through GetReportAsBytes, so the second list shows what survives a save
            // and load.
            var loaded = ReportUtils.GetXtraReport(report.GetReportAsBytes());
            Console.WriteLine("Loaded back from its bytes: " + string.Join(", ", loaded.Bands.Select(band => band.GetType().Name)));

            var layout = "///   <AssemblyFullName>DevExpress.XtraReports.v12.1</AssemblyFullName>\n" +
                         "///   <TypeName>ESM.Reports.Sales</TypeName>\n" +
                         "            this.DataSource = ESMTablesXPO.Customer;\n";
            // The layout is UTF-8 text going in and coming out, so the printed result can be
            // compared line by line with the input.
            Console.WriteLine("FixRepxForClient:\n" + Encoding.UTF8.GetString(ReportUtils.FixRepxForClient(Encoding.UTF8.GetBytes(layout))));

            var link = new PrintableComponentLink(new PrintingSystem())
            {
                Landscape = true,
                Margins = new Margins(50, 50, 60, 60),
                PaperKind = PaperKind.A4
            };
            // The temporary file is deleted once the settings have been read back; an exception
            // thrown before File.Delete would leave the file on disk.
            var file = Path.GetTempFileName();
            SerializeObjectHelper.SerializeObjCompressToFile(new XmlPCLProperties(link), file);
            var settings = SerializeObjectHelper.DeSerializeCompressedFileToObj<XmlPCLProperties>(file);
            File.Delete(file);
            Console.WriteLine("Page settings read back: {0}, landscape {1}, margins {2}, scale {3}",
                settings.PaperKind, settings.Landscape, settings.Margins, settings.ScaleFactor);
        }
    }
}
