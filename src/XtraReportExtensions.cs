using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WELVOLIA.ReportUtils
{
    public static class XtraReportExtensions
    {
        /// <summary>
        /// Band kinds in the order they print; group bands are further ordered by level.
        /// </summary>
        private static readonly List<Type> printOrder = new List<Type> { typeof(TopMarginBand), typeof(ReportHeaderBand),
            typeof(PageHeaderBand), typeof(GroupHeaderBand), typeof(DetailBand), typeof(GroupFooterBand),
            typeof(ReportFooterBand), typeof(PageFooterBand), typeof(BottomMarginBand) };

        /// <summary>
        /// The saved layout, as ReportUtils.GetXtraReport loads it back.
        /// </summary>
        public static byte[] GetReportAsBytes(this XtraReport report)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                report.SaveLayout(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The bands in print order: group headers from the highest level down to 0, group footers
        /// from level 0 up. Bands of other kinds are left out.
        /// </summary>
        public static List<Band> GetBandSorted(this XtraReport report)
        {
            return report.Bands.Where(band => printOrder.Contains(band.GetType()))
                .OrderBy(band => printOrder.IndexOf(band.GetType()))
                .ThenBy(band => band is GroupHeaderBand ? -((GroupHeaderBand)band).Level
                    : band is GroupFooterBand ? ((GroupFooterBand)band).Level : 0)
                .ToList();
        }
    }
}
