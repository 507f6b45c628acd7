/*
 * Plain holder for a subreport's placement and identity, without the report object itself; the
 * full constructor derives ID and Title from the URL through ReportUtils.ParseReportUrl.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WELVOLIA.ReportUtils.DataStructures
{
    public class BasicReportInfo
    {
        public string SubReportName { get; set; }
        public int ID { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public PointF Location { get; set; }
        public String ParentName { get; set; }
        public int GroupLevel { get; set; }
        public string ViewName { get; set; }
        public List<string> UsedFieldNames { get; set; }

        public BasicReportInfo() { }

        /// <summary>
        /// ID becomes the integer before the first colon, or 0, and Title is the whole URL:
        /// "12:Sales" gives 12 and "12:Sales".
        /// </summary>
        private void SetIDTitle(string url)
        {
            var urlParsed = ReportUtils.ParseReportUrl(url);
            ID = urlParsed.Key;
            Title = urlParsed.Value;
        }

        public BasicReportInfo(string url, string subReportName, PointF location, string parentName, int groupLevel)
        {
            Url = url;
            SubReportName = subReportName;
            SetIDTitle(url);
            Location = location;
            ParentName = parentName;
            GroupLevel = groupLevel;
        }
    }
}
