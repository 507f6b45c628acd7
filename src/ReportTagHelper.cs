using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace WELVOLIA.ReportUtils
{
    /// <summary>
    /// Copies group summary results into label Tags so that layout expressions using [Tag] can read
    /// them.
    /// </summary>
    public static class ReportTagHelper
    {
        public static bool ReportReferencesTag(byte[] reportBlob)
        {
            var repLayoutStr = UTF8Encoding.UTF8.GetString(reportBlob);
            // Case-insensitive text search over the whole layout, so "[Tag]" and "[tag]" both
            // count.
            return repLayoutStr.ToLower().Contains(".[tag]");
        }

        public static bool ReportReferencesTag(XtraReport report)
        {
            return ReportReferencesTag(report.GetReportAsBytes());
        }

        /// <summary>
        /// Attaches a BeforePrint handler to every group footer of the report that
        /// stores each label's summary result in the label's Tag.
        /// </summary>
        /// <param name="report">The XtraReport</param>
        /// <param name="onlyAttachIfTagReferenced">Attach only when the layout references [Tag]</param>
        public static void ReportAttachBeforePrint(XtraReport report, bool onlyAttachIfTagReferenced)
        {
            if (onlyAttachIfTagReferenced && !ReportReferencesTag(report))
            {
                return;
            }
            // Each call adds the handler again, so calling twice makes every footer run it twice.
            foreach (GroupFooterBand groupFooter in report.AllControls<GroupFooterBand>())
            {
                groupFooter.BeforePrint += GroupFooter_BeforePrint;
            }
        }

        private static void GroupFooter_BeforePrint(object sender, CancelEventArgs e)
        {

            // Every label in the footer is updated, including labels that have no summary set.
            foreach (XRLabel control in (sender as GroupFooterBand).AllControls<XRLabel>())
            {
                control.Tag = control.Summary.GetResult();
            }
        }
    }
}
