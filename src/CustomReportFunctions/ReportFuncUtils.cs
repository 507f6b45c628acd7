using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace WELVOLIA.ReportUtils.CustomReportFunctions
{
    /// <summary>
    /// The work behind the custom report functions; the GL period caches are filled by the
    /// application before reports run.
    /// </summary>
    internal static class ReportFuncUtils
    {
        public static string ByteArrayToString(byte[] bytes)
        {
            return Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// An unknown language name throws CultureNotFoundException.
        /// </summary>
        public static CultureInfo GetCulture(string langIso)
        {
            return CultureInfo.GetCultureInfo(langIso);
        }

        /// <summary>
        /// Example: (9, "QTR") gives "QTR 3"; periods 1-3 are quarter 1, ... 10-12 quarter 4.
        /// </summary>
        public static string GLPeriodToQuarterText(int glPeriod, string text)
        {
            return string.Format("{0} {1}", text, (glPeriod + 2) / 3);
        }

        public static DateTime? CalcGLPeriodStartDate(int fyId, byte glPeriod, int entId, int diffGLPeriod)
        {
            return CalcStartDate(GetGLPeriodStartDate.AllValuesDict, fyId, glPeriod, entId, diffGLPeriod);
        }

        public static DateTime? CalcGLPeriodFYStartDate(int fiscalYear, byte glPeriod, int entId, int diffGLPeriod)
        {
            return CalcStartDate(GetGLPeriodFYStartDate.AllValuesDict, fiscalYear, glPeriod, entId, diffGLPeriod);
        }

        /// <summary>
        /// Moves diffGLPeriod periods from (year, glPeriod) through the entity's cached periods,
        /// ordered by year then period, so a shift crosses fiscal years. Null when the period, or
        /// the one reached, is not cached.
        /// </summary>
        private static DateTime? CalcStartDate(Dictionary<Tuple<int, byte, int>, DateTime> allValuesDict,
            int year, byte glPeriod, int entId, int diffGLPeriod)
        {
            var periods = allValuesDict.Keys.Where(key => key.Item3 == entId)
                .OrderBy(key => key.Item1).ThenBy(key => key.Item2).ToList();
            var index = periods.IndexOf(new Tuple<int, byte, int>(year, glPeriod, entId));
            if (index < 0 || index + diffGLPeriod < 0 || index + diffGLPeriod >= periods.Count)
            {
                return null;
            }
            return allValuesDict[periods[index + diffGLPeriod]];
        }
    }
}
