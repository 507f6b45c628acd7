using System;
using System.Collections.Generic;
using DevExpress.XtraReports.Expressions;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Custom Report Function for getting PayPeriodYTDEarnedHours from the WELVOLIA Database (WSISQL_Live)
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class GetPayPeriodYTDEarnedHours : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// Static cache shared process wide, keyed by (fiscal year id, pay period, entity);
        /// Evaluate only reads it, so it must be filled before reports run.
        /// </summary>
        public static Dictionary<Tuple<int, byte, int>, decimal> AllValuesDict =
            new Dictionary<Tuple<int, byte, int>, decimal>();
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get
            {
            return "GetPayPeriodYTDEarnedHours(fy_id, pay_period, ent_id) returns the YTD earned hours" +
                   "Ex: GetPayPeriodYTDEarnedHours(14, 5, 1) Returns 375" +
                   "<br>Gets the cumulative earned hours for the fiscal year, pay period, and entity (optional...default value is 1 for not-coded). The resulting value is from pay Period 1 through to the requested period." +
                   "<br>";
            }
        }
        

        /// <summary>
        /// Must be only 2 or 3 arguments and they must be numbers
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count == 2 || count == 3;
        }
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            // A null type is allowed so a field without a known type can still be passed.
            return type == null || type.IsNumeric();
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
        /// returns the YTD earned hours for the input fiscal year, pay period, and entity from wsisql_live
        /// </summary>
        /// <param name="operands">Must be 2 or 3 numeric operands: fiscal year id, pay period, entity id (optional).</param>
        /// <returns>Decimal</returns>
        public override object Evaluate(params object[] operands)
        {
            // Out-of-range counts yield null rather than an index error.
            if (operands == null || operands.Length < 2 || operands.Length > 3)
            {
                return null;
            }

            // Both the fiscal year id and the pay period are required; either being null gives
            // null.
            if (operands[0] == null || operands[1] == null)
            {
                return null;
            }

            try
            {
                int fyId = Convert.ToInt32(operands[0]);
                // Pay periods outside 0..255 make Convert.ToByte throw, which results in null.
                byte payPeriod = Convert.ToByte(operands[1]);
                int entId;
                if (operands.Length == 3 && operands[2] != null)
                {
                    entId = Convert.ToInt32(operands[2]);
                }
                else
                {
                    // Entity 1 is the default when the third operand is omitted or null.
                    entId = 1;
                }
                // The key must match the cache key exactly, including the byte period, for the
                // lookup to hit.
                var cacheKey = new Tuple<int,byte,int>(fyId, payPeriod, entId);
                decimal value;
                // A missing key returns null, not 0, so reports can tell "no data" from zero
                // hours.
                if (AllValuesDict.TryGetValue(cacheKey, out value))
                {
                    return value;
                }
            }
            catch (Exception) { }
            return null;
        }
        public override string Name
        {
            get
            {
                return "GetPayPeriodYTDEarnedHours";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands">Must be only 2 or 3 arguments and they must be numbers</param>
        /// <returns>Returns a System.Decimal object</returns>
        public override System.Type ResultType(params System.Type[] operands)
        {
            return typeof(decimal);
        }
    }
}
