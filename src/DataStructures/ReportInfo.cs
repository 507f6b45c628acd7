/*
 * Holds a loaded XtraReport together with its subreport placement data; the full constructor
 * derives ID and Title from the URL through ReportUtils.ParseReportUrl.
 */
using DevExpress.XtraReports.UI;
using System.Drawing;

namespace WELVOLIA.ReportUtils.DataStructures
{
    public class ReportInfo
    {
        public XtraReport Report { get; set; }
        public string SubReportName { get; set; }
        public int ID { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public PointF Location { get; set; }
        public string ParentName { get; set; }
        public int GroupLevel { get; set; }

        /// <summary>
        /// Clears only the report, Title and Url; ID, SubReportName, Location, ParentName and
        /// GroupLevel keep their values.
        /// </summary>
        public void Reset()
        {
            Report = null;
            Title = "";
            Url = "";
        }

        public ReportInfo() { }

        /// <summary>
        /// "7:Invoice" sets ID 7 and Title "7:Invoice"; a URL without a numeric prefix gives ID 0.
        /// </summary>
        private void SetIDTitle(string url)
        {
            var urlParsed = ReportUtils.ParseReportUrl(url);
            this.ID = urlParsed.Key;
            this.Title = urlParsed.Value;
        }

        public ReportInfo(XtraReport report, string url, string subReportName, PointF location, string parentName, int groupLevel)
        {
            Report = report;
            Url = url;
            SubReportName = subReportName;
            SetIDTitle(url);
            Location = location;
            ParentName = parentName;
            GroupLevel = groupLevel;
        }
    }
}
