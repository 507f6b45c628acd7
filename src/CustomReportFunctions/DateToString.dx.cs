using System;
using DevExpress.XtraReports.Expressions;
using System.Globalization;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Xtra Reports Custom Report Function for converting dates to strings using a date format and optional culture language name
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class DateToString : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "DateToString(date or date_time object, mask, lang <optional>) returns date formatted as a string" +
                                                          "Ex: DateToString(2022-02-07 <date object>, 'yyyy-MM-dd') Returns 2022-02-07" +
                                                          "<br>Ex: DateToString(2022-02-07 <date object>, 'yyyy-M-d') Returns 2022-2-7" +
                                                          "<br>Ex: DateToString(2022-02-07 <date object>, 'MMM yyyy', 'en') Returns Feb 2022" +
                                                          "<br>Ex: DateToString(2022-02-07 <date object>, 'MMM yyyy', 'fr') Returns févr. 2022" +
                                                          "<br>Ex: DateToString(2022-02-07 <date object>, 'MMMM yyyy', 'en') Returns February 2022" +
                                                          "<br>Ex: DateToString(2022-02-07 <date object>, 'MMMM yyyy', 'fr') Returns février 2022" +
                                                          "<br>C# Custom Date And Time Mask Info: https://learn.microsoft.com/en-us/dotnet/standard/base-types/custom-date-and-time-format-strings"; } }

        /// <summary>
        /// Must be only 2 or 3 arguments. The third (language) is optional.
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count == 2 || count == 3;
        }
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            switch (operandIndex)
            {
                case 0:
                    // Only an exact DateTime type passes; a nullable or string date is rejected at
                    // design time.
                    return type != null && type == typeof(DateTime);
                case 1:
                    return type != null && type.IsString();
                case 2:
                    return type == null || type.IsString();
                default:
                    break;
            }
            return false;
        }

        public override int MaxOperandCount
        {
            get { return 3; }
        }
        public override int MinOperandCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Validates and returns a converted date formatted as a string
        /// </summary>
        /// <param name="operands"></param>
        /// <returns>returns object that is a formatted DateTime as a string</returns>
        public override object Evaluate(params object[] operands)
        {
            if (operands == null || operands.Length < this.MinOperandCount ||
                operands.Length > this.MaxOperandCount)
            {
                return null;
            }

            if (operands[0] == null || operands[1] == null)
            {
                return null;
            }

            try
            {
                DateTime d = Convert.ToDateTime(operands[0]);
                string mask = Convert.ToString(operands[1]);
                // A missing, null or empty language falls back to "en".
                string langIso = (operands.Length < 3 || operands[2] == null ||
                                    DataTypeUtils.IsEmpty(operands[2]))
                    ? "en"
                    : Convert.ToString(operands[2]);
                // An empty mask returns null rather than the default date format.
                if (string.IsNullOrEmpty(mask))
                {
                    return null;
                }
                // Culture lookup by language name is done in ReportFuncUtils.GetCulture.
                CultureInfo c = ReportFuncUtils.GetCulture(langIso);
                // An invalid mask or culture throws and is turned into null by the catch.
                return d.ToString(mask, c);
            }
            catch (Exception) { }
            return null;
        }
		
		public override string Name
        {
            get
            {
                return "DateToString";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands"></param>
        /// <returns>Returns a System.String object</returns>
        public override System.Type ResultType(params System.Type[] operands)
        {
            return typeof(string);
        }

    }
}
