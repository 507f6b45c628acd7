/*
 * Static helpers for loading, normalizing and inspecting report layouts. Layout blobs are handled
 * as UTF-8 text: FixRepxForClient and FixRepxForXPO run shared regex clean-ups in FixRepxGeneric
 * and then switch the table namespace prefix, and GetReferencedColumns uses them to normalize a
 * blob before searching it and its resource strings for a table type's property names. The band
 * helpers work on a loaded XtraReport: SuppressedBands hides bands by index and removes group
 * header/footer pairs left both hidden, while GetReportBandInfo lists bands with grouping and sort
 * order.
 */
using DevExpress.Data.Browsing.Design;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Native;
using DevExpress.XtraReports.Native.Data;
using DevExpress.XtraReports.Serialization;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UserDesigner;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace WELVOLIA.ReportUtils
{
    public class ReportUtils
    {
        /// <summary>
        /// When the text before the first colon parses as an int it becomes the key, otherwise the
        /// key is 0; the value is always the whole URL. "12:Sales" gives (12, "12:Sales"), while
        /// ":Sales" (colon at index 0) and "x:Sales" (no number) both give key 0.
        /// </summary>
        public static KeyValuePair<int, string> ParseReportUrl(string url)
        {
            int captionIndex = url.IndexOf(':');
            if (captionIndex > 0)
            {
                int rptID = 0;
                if (int.TryParse(url.Substring(0, captionIndex), out rptID))
                {
                    return new KeyValuePair<int, string>(rptID, url);
                }
            }
            return new KeyValuePair<int, string>(0, url);
        }
        
        /// <summary>
        /// Disposes the designer host's data context service, then asks the field list panel to
        /// reload from the host; any exception, such as a missing panel or service, is caught and
        /// ignored.
        /// </summary>
        public static void RefreshDesignerDS(XRDesignPanel designPanel, XRDesignDockManager designDockMgr)
        {
            try
            {
                FieldListDockPanel fieldListForm =
                    (FieldListDockPanel)designDockMgr[DesignDockPanelType.FieldList];
                
                var designHost = designPanel.GetService(typeof(IDesignerHost)) as IDesignerHost;
                (designHost.GetService(typeof(IDataContextService)) as DataContextServiceBase).Dispose();

                //update the data source structure shown in the field list
                fieldListForm.UpdateDataSource(designHost);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The memory stream is disposed when the method returns.
        /// </summary>
        public static XtraReport GetXtraReport(byte[] report)
        {
            using (MemoryStream ms = new MemoryStream(report))
            {
                return XtraReport.FromStream(ms, true);
            }
        }

        /// <summary>
        /// Joins group field names with ", ", so Region and City give "Region, City"; an empty
        /// collection gives an empty string.
        /// </summary>
        static string GetGroupBy(GroupFieldCollection fields)
        {
            var fieldList = fields.Cast<GroupField>().Select(field => field.FieldName).ToList();
            return string.Join(", ", fieldList);
        }

        /// <summary>
        /// Runs the generic clean-up first, then turns "ESMTablesXPO." prefixes into "ESMTables.";
        /// FixRepxForXPO does the reverse swap.
        /// </summary>
        public static byte[] FixRepxForClient(byte[] reportBlob)
        {
            var repLayoutStr = UTF8Encoding.UTF8.GetString(reportBlob);
            repLayoutStr = FixRepxGeneric(repLayoutStr);
            repLayoutStr = repLayoutStr.Replace("ESMTablesXPO.", "ESMTables.");
            return UTF8Encoding.UTF8.GetBytes(repLayoutStr);
        }

        public static byte[] FixRepxForXPO(byte[] reportBlob)
        {
            var repLayoutStr = UTF8Encoding.UTF8.GetString(reportBlob);
            repLayoutStr = FixRepxGeneric(repLayoutStr);
            repLayoutStr = repLayoutStr.Replace("ESMTables.", "ESMTablesXPO.");
            return UTF8Encoding.UTF8.GetBytes(repLayoutStr);
        }

        /// <summary>
        /// Regex rewrites of the layout text, starting with the embedded assembly name, which is
        /// replaced by the full name of the loaded XtraReport assembly.
        /// </summary>
        private static string FixRepxGeneric(string repxText)
        {
            var assemblyFullName = string.Format("<AssemblyFullName>{0}</AssemblyFullName>", typeof(XtraReport).Assembly.FullName);
            var regEx = new Regex("<AssemblyFullName>[^<]+</AssemblyFullName>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            repxText = regEx.Replace(repxText, assemblyFullName);

            // Only the first AssemblyLocation value after the "///   " comment prefix is emptied;
            // its tags remain.
            regEx = new Regex("(?<=///   <AssemblyLocation>)[^<]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            repxText = regEx.Replace(repxText, "", 1);

            //remove hard coded ESM and Remobjects references
            regEx = new Regex("(\\n|\\r|\\r\\n)///     <Reference Path=\"[^>]+ESM[^>]+>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // The leading line break is part of the match, so the whole reference line goes
            // without leaving an empty line.
            repxText = regEx.Replace(repxText, "");
            regEx = new Regex("(\\n|\\r|\\r\\n)///     <Reference Path=\"[^>]+Remobjects[^>]+>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            repxText = regEx.Replace(repxText, "");

            //remove designer code that references the Scripts and ScriptsSource properties
            regEx = new Regex("(?<=;)\\s+this.Scripts\\.[^;]+;", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
            // The lookbehind needs a preceding semicolon and keeps it, so only whole statements
            // that follow another statement are removed.
            repxText = regEx.Replace(repxText, "");

            regEx = new Regex("(?<=;)\\s+this.ScriptsSource = [^;]+;", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
            repxText = regEx.Replace(repxText, "");

            // Every typename element, in any letter case, is rewritten to the base XtraReport type
            // name.
            regEx = new Regex("<typename>[^<]+</typename>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            repxText = regEx.Replace(repxText, "<TypeName>DevExpress.XtraReports.UI.XtraReport</TypeName>");

            // Runs only for layouts mentioning ESMClientDataSet: first the commented dsReport and
            // bsReport blocks up to the next slash go, then the text of any remaining line
            // containing dsreport in any case.
            if (repxText.Contains("ESMClientDataSet"))
            {
                regEx = new Regex(@"// (\r\n|\r|\n)\s+" +
                    "// dsReport(\r\n|\r|\n)\\s+" +
                    @"// (\r\n|\r|\n)[^/]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                repxText = regEx.Replace(repxText, "");

                regEx = new Regex(@"// (\r\n|\r|\n)\s+" +
                    "// bsReport(\r\n|\r|\n)\\s+" +
                    @"// (\r\n|\r|\n)[^/]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                repxText = regEx.Replace(repxText, "");

                // Without Singleline, "." stops at line breaks, so this blanks each matching
                // line's text but leaves its line break.
                regEx = new Regex(@".*dsreport.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                repxText = regEx.Replace(repxText, "");
            }
            return repxText;
        }

        /// <summary>
        /// Hides every band whose index in xreport.Bands is in idsSelected and shows all others,
        /// then removes group header/footer pairs left both hidden; a null report is ignored.
        /// </summary>
        public static void SuppressedBands(XtraReport xreport, List<int> idsSelected)
        {
            if (xreport == null)
            {
                return;
            }

            
            bool visible;
            List<int> levels = new List<int>();
            //Show or Hide specified Bands
            for (var i = 0; i < xreport.Bands.Count; i++)
            {
                visible = !idsSelected.Contains(i);
                xreport.Bands[i].Visible = visible;

                if (xreport.Bands[i].GetType() == typeof(GroupHeaderBand))
                {
                    var gh = (GroupHeaderBand)xreport.Bands[i];
                    levels.Add(gh.Level);
                }
            }

            //Remove groups whose header and footer are both hidden
            var bandsToDelete = new List<int>();
            levels.Sort();
            foreach (var level in levels)
            {
                GetGroupBandsToDelete(xreport, level, ref bandsToDelete);
            }

            if (bandsToDelete.Count > 0)
            {
                // Removing from the highest index down keeps the remaining indices valid: for [2,
                // 5], band 5 goes first and band 2 is still at index 2.
                bandsToDelete.Sort();
                bandsToDelete.Reverse();

                foreach (var index in bandsToDelete)
                {
                    xreport.Bands.RemoveAt(index);
                }
            }
        }


        /// <summary>
        /// Looks at the first group header and the first group footer with the given level. It adds
        /// nothing when either is visible or either is absent; only when both exist and are hidden
        /// are their two Bands indices appended.
        /// </summary>
        private static void GetGroupBandsToDelete(XtraReport report, int level, ref List<int> bandsToDelete)
        {
            var groupHeaderIndex = -1;
            var groupFooterIndex = -1;

            for (var i = 0; i < report.Bands.Count; i++)
            {
                var band = report.Bands[i];
                if (band.GetType() == typeof(GroupHeaderBand))
                {
                    var groupHeader = (GroupHeaderBand)band;
                    if (groupHeader.Level == level)
                    {
                        if (groupHeader.Visible)
                        {
                            return;
                        }
                        groupHeaderIndex = i;
                        break;
                    }
                }
            }

            for (var i = 0; i < report.Bands.Count; i++)
            {
                var band = report.Bands[i];
                if (band.GetType() == typeof(GroupFooterBand))
                {
                    var groupFooter = (GroupFooterBand)band;
                    if (groupFooter.Level == level)
                    {
                        if (groupFooter.Visible)
                        {
                            return;
                        }
                        groupFooterIndex = i;
                        break;
                    }
                }
            }
            if (groupHeaderIndex >= 0 && groupFooterIndex >= 0)
            {
                bandsToDelete.Add(groupHeaderIndex);
                bandsToDelete.Add(groupFooterIndex);
            }
        }

        /// <summary>
        /// Joins adjacent string literals in the lowercased layout, so "abc" + "def" becomes
        /// "abcdef".
        /// </summary>
        private static string FixBindingExpressions(string repLayoutStr)
        {
            //remove string concatenations such as  [Tags] + "" + [dpBuyIn]
            var regEx = new Regex(@"""\s+\+\s+""", RegexOptions.Multiline);
            return regEx.Replace(repLayoutStr, "");
        }

        /// <summary>
        /// Returns field names found, case-insensitively and as substrings, in any localized
        /// resource string. The &lt;Resources&gt; section is cut out, stripped of its "///"
        /// prefixes and parsed as XML; each Resource element's text is read by XRResourceManager
        /// for the current culture and all values are concatenated.
        /// </summary>
        private static List<String> GetRefColumnsInResourceStrings(string repLayoutStr, List<string> fieldNames)
        {
            List<string> refColumns = new List<string>();
            // Get all localized strings in the Report Layout .
            // <Resources> section 
            var Resources = new Regex("<Resources>", RegexOptions.IgnoreCase).Match(repLayoutStr).Index;
            var ResourcesEnd = new Regex("</Resources>", RegexOptions.IgnoreCase).Match(repLayoutStr).Index + "</Resources>".Length;
            // A missing <Resources> tag gives match index 0, so this check also skips layouts
            // without the section and the result stays empty.
            if (Resources > 0 && ResourcesEnd > 0)
            {
                var strResources = repLayoutStr.Substring(Resources, ResourcesEnd - Resources);
                strResources = strResources.Replace("///",  "");
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strResources);
                var allResourceStrings = "";
                foreach (var ResourceNode in xmlDoc.GetElementsByTagName("Resource"))
                {
                    XRResourceManager xResourceManager = new XRResourceManager(((XmlNode)ResourceNode).InnerText);
                    foreach (DictionaryEntry StrResource in xResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, false, false))
                    {
                        allResourceStrings = allResourceStrings + Environment.NewLine + StrResource.Value.ToString();
                    }
                }
                allResourceStrings = allResourceStrings.ToLower();
                var refColumnsInStrings = fieldNames.Where(fieldName => allResourceStrings.Contains(fieldName.ToLower())).Distinct();
                refColumns.AddRange(refColumnsInStrings);
            }
            return refColumns;
        }

        /// <summary>
        /// Lists the writable public instance properties of tableType that the layout refers to:
        /// the blob is normalized for the client or XPO prefix, resource strings are searched in
        /// the original-case text, then the lowercased layout is searched by plain substring.
        /// </summary>
        public static List<string> GetReferencedColumns(byte[] reportBlob, Type tableType, bool isClient)
        {
            if (!isClient)
            {
                reportBlob = ReportUtils.FixRepxForXPO(reportBlob);
            }
            else
            {
                reportBlob = ReportUtils.FixRepxForClient(reportBlob);
            }
            List<string> fieldNames = tableType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(prop => prop.CanWrite).Select(prop => prop.Name).ToList();
            var repLayoutStr = UTF8Encoding.UTF8.GetString(reportBlob);
            // Must run before ToLower, because GetElementsByTagName("Resource") is case-sensitive
            // and would find nothing in lowercased text.
            List<string> refColumns = GetRefColumnsInResourceStrings(repLayoutStr, fieldNames);

            repLayoutStr = repLayoutStr.ToLower();
            // Keep the field names in the same format they are searched for.
            repLayoutStr = FixBindingExpressions(repLayoutStr);

            // The first writable property is treated as the key and, like notes_key, is kept even
            // if the layout never mentions it; First throws if the type has no writable property.
            var pkFieldName = fieldNames.First();
            var refColumnsInLayout = fieldNames.Where(fieldName => 
                fieldName == pkFieldName ||
                fieldName == "notes_key" || 
                repLayoutStr.Contains(fieldName.ToLower())
                ).ToList();

            // Add the columns from Resources.
            foreach (var refColumn in refColumns)
            {
                // Columns found only in resources are appended after the layout matches, skipping
                // ones already present.
                if (!refColumnsInLayout.Contains(refColumn))
                {
                    refColumnsInLayout.Add(refColumn);
                }
            }

            return refColumnsInLayout;
        }
        
        
        /// <summary>
        /// ro_band_name starts as the band's type name, such as GroupHeaderBand, and is passed
        /// through GetMsg for display; a null GetMsg leaves the type names.
        /// </summary>
        public static List<DataStructures.ReportBandsInfo> GetReportBandInfo(XtraReport report, Func<string, string> GetMsg)
        {
            List<DataStructures.ReportBandsInfo> resLst = GetRepBandInfo(report);

            if (GetMsg != null)
            {
                foreach (DataStructures.ReportBandsInfo rb in resLst)
                {
                    rb.ro_band_name = GetMsg(rb.ro_band_name);
                }
            }

            return resLst;
        }
        /// <summary>
        /// Builds one ReportBandsInfo per band except margin bands, whose type names contain
        /// MARGIN. ro_id is the index in report.Bands, so skipped margins leave gaps; ro_sort_order
        /// is the 1-based position in GetBandSorted, or 0 if the band is not there.
        /// </summary>
        private static List<DataStructures.ReportBandsInfo> GetRepBandInfo(XtraReport report)
        {
            string bandname = "";
            int sIndx;
            int lvl = -1;
            List<Band> sortedBands = report.GetBandSorted();

            List<DataStructures.ReportBandsInfo> resLst = new List<DataStructures.ReportBandsInfo>();
            
            // Maps each group header level to its group-by text so a footer can show the fields of
            // the header at its level; ToDictionary throws if two headers share a level.
            Dictionary<int, string> groupFooterBandSummary = report.Bands.Where(band => band.GetType() == typeof(GroupHeaderBand)).Select(band => (GroupHeaderBand)band)
                .ToDictionary((p)=>p.Level, (p)=>GetGroupBy(p.GroupFields));

            for (int i = 0; i < report.Bands.Count; i++)
            {
                bandname = "";
                lvl = -1;
                if (!report.Bands[i].GetType().Name.ToUpper().Contains("MARGIN"))
                {
                    if (report.Bands[i].GetType() == typeof(GroupHeaderBand))
                    {
                        var band = (GroupHeaderBand)report.Bands[i];
                        bandname = GetGroupBy(band.GroupFields);
                        lvl = band.Level;
                    }
                    else if (report.Bands[i].GetType() == typeof(GroupFooterBand))
                    {
                        lvl = ((GroupFooterBand)report.Bands[i]).Level;
                        // A footer with no header at its level keeps an empty name.
                        if (groupFooterBandSummary.ContainsKey(lvl))
                        {
                             bandname = groupFooterBandSummary[lvl];
                        }
                    }

                    sIndx = sortedBands.IndexOf(report.Bands[i]) + 1;

                    // Level -1 marks bands that are not group bands and is stored as null.
                    resLst.Add(new DataStructures.ReportBandsInfo(i, report.Bands[i].GetType().Name, bandname, sIndx, lvl < 0 ? (int?)null : lvl , report.Bands[i].Visible));
                }
            }

            return resLst;
        }
    }
}
