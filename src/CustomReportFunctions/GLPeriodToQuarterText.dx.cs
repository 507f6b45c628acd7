using DevExpress.XtraReports.Expressions;
using System;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Custom Report Function for converting a GL Period to quarter text
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class GLPeriodToQuarterText : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get {

                return "GLPeriodToQuarterText(glPeriod, periodText)" +
                       "Note: periodText is optional" +
                       "<br>" +
                       "Ex: GLPeriodToQuarterText(9) Returns QTR 3"+
                       "<br>"+
                       "Ex: GLPeriodToQuarterText(9, 'Quarter') Returns Quarter 3"; } }

        /// <summary>
        /// Must be 1 or 2 arguments
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count >= 1 && count <= 2;
        }

        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            return true;
        }

        public override int MaxOperandCount
        {
            get { return 2; }
        }
        public override int MinOperandCount
        {
            get { return 1; }
        }

        /// <summary>
        /// returns the quarter text for the GL Period
        /// </summary>
        /// <param name="operands">2 operands.  First is integer glPeriod.  Second is text either Quarter or <optional> defaulted to QTR</optional></param>
        /// <returns>QTR 1 etc.</returns>
        public override object Evaluate(params object[] operands)
        {
            // Stays 0 when the first operand is missing, null or not an integer text.
            int glPeriod = 0;
            // Default label, so GLPeriodToQuarterText(9) gives "QTR 3".
            string periodText = "QTR";
            if (operands.Length >= 1 && operands[0] != null)
            {
                // Parses the text form, so 9 and "9" both work, while 9.5 leaves the period at 0.
                Int32.TryParse(operands[0].ToString(), out glPeriod);
            }
            if (operands.Length == 2 && operands[1] != null)
            {
                // Any non null second operand replaces the label, for example 'Quarter' gives
                // "Quarter 3".
                periodText = operands[1].ToString();
            }
            // The period to quarter mapping and the label format are done in
            // ReportFuncUtils.GLPeriodToQuarterText.
            return ReportFuncUtils.GLPeriodToQuarterText(glPeriod, periodText);
        }

        public override string Name
        {
            get
            {
                return "GLPeriodToQuarterText";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands"></param>
        /// <returns>String</returns>
        public override System.Type ResultType(params System.Type[] operands)
        {
            return typeof(string);
        }

    }
}
