using System;
using DevExpress.XtraReports.Expressions;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Custom Report Function for dividing two numbers together without dividing by 0
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class SafeDivide : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "SafeDivide(dividend, divisor) returns quotient" +
                                                          "Ex: SafeDivide(200, 25) Returns 8" +
                                                          "<br>Ex: SafeDivide(200, 0) Returns null instead of division by 0 error" +
                                                          "<br>Ex: SafeDivide(2, 3) Returns 0.6666666666666667" +
                                                          "<br>"; } }

        /// <summary>
        /// Must be exactly 2 arguments and they must be numbers
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count == 2;
        }
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            // A null type is allowed so fields without a known type can be passed.
            return type == null || type.IsNumeric();
        }

        public override int MaxOperandCount
        {
            get { return 2; }
        }
        public override int MinOperandCount
        {
            get { return 2; }
        }

        /// <summary>
        /// returns dividend divisor, else returns null if divisor is 0
        /// </summary>
        /// <param name="operands">Must be 2 numeric operands: dividend and divisor.</param>
        /// <returns>Decimal</returns>
        public override object Evaluate(params object[] operands)
        {
            if (operands == null || operands.Length < 2)
            {
                return null;
            }

            // A null dividend or divisor gives null rather than treating it as zero.
            if (operands[0] == null || operands[1] == null)
            {
                return null;
            }

            try
            {
                // Both operands are converted to decimal, so doubles outside the decimal range
                // throw and give null.
                decimal d1 = Convert.ToDecimal(operands[0]);
                decimal d2 = Convert.ToDecimal(operands[1]);
                // A zero divisor returns null, which is what makes the division safe for report
                // expressions.
                if (d2 == 0M)
                {
                    return null;
                }

                // Decimal division: 200/25 gives 8 and 2/3 gives 0.6666666666666666666666666667;
                // an overflowing quotient throws and gives null.
                return d1/d2;
            }
            catch (Exception) { }
            return null;
        }
        public override string Name
        {
            get
            {
                return "SafeDivide";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands">Must be exactly 2 arguments and they must be numbers</param>
        /// <returns>Returns a System.Decimal object</returns>
        public override System.Type ResultType(params System.Type[] operands)
        {
            return typeof(decimal);
        }
    }
}
