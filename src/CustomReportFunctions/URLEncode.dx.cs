using DevExpress.XtraReports.Expressions;
using System;

namespace WELVOLIA.ReportUtils.CustomReportFunctions
{
    /// <summary>
    /// Custom Report Function for encoding text to a URL-encoded string.
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class URLEncode : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA"; } }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "URLEncode(string)Converts a text string into a URL-encoded string"; } }

        /// <summary>
        /// Must be only 1 argument 
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count == 1;
        }
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            return true;
        }

        public override int MaxOperandCount
        {
            get { return 1; }
        }
        public override int MinOperandCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Encodes a text to a URL-encoded string and returns the string
        /// </summary>
        /// <param name="operands">Must be 1 operand</param>
        /// <returns>URL-encoded string</returns>
        public override object Evaluate(params object[] operands)
        {
            // Null or missing input gives an empty string rather than null.
            if (operands == null || operands.Length == 0 || operands[0] == null)
            {
                return "";
            }
            // Uses ToString so numbers and other values can be encoded; WebUtility.UrlEncode turns
            // spaces into '+'.
            return System.Net.WebUtility.UrlEncode(operands[0].ToString());
        }
        public override string Name
        {
            get
            {
                return "URLEncode";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands">Must be 1 operand</param>
        /// <returns>Returns a System.String object</returns>
        public override System.Type ResultType(params System.Type[] operands)
        {
            return typeof(string);
        }

    }
}
