using System;
using System.Collections.Generic;
using DevExpress.XtraReports.Expressions;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Custom Report Function for getting PeriodEarnedHours from the WELVOLIA Database (WSISQL_Live)
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class GetPeriodEarnedHours : ReportCustomFunctionOperatorBase
    {
        public static Dictionary<Tuple<int, byte, int>, decimal> AllValuesDict =
            new Dictionary<Tuple<int, byte, int>, decimal>();
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "GetPeriodEarnedHours(fy_id, gl_period, ent_id) returns the earned hours" +
                                                          "Ex: GetPeriodEarnedHours(14, 5, 1) Returns 166.25" +
                                                          "<br>Gets the earned hours for the fiscal year, GL Period, and entity (optional...default value is 1 for not-coded). The resulting value is for the single period." +
                                                          "<br>"; } }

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
        /// returns the service cards earned hours for the input fiscal year, gl period, and entity from wsisql_live
        /// </summary>
        /// <param name="operands">Must be 2 or 3 numeric operands: fiscal year id, GL period, entity id (optional).</param>
        /// <returns>Decimal</returns>
        public override object Evaluate(params object[] operands)
        {
            if (operands == null || operands.Length < 2 || operands.Length > 3)
            {
                return null;
            }

            if (operands[0] == null || operands[1] == null)
            {
                return null;
            }

            try
            {
                int fyId = Convert.ToInt32(operands[0]);
                byte glPeriod = Convert.ToByte(operands[1]);
                int entId;
                if (operands.Length == 3 && operands[2] != null)
                {
                    entId = Convert.ToInt32(operands[2]);
                }
                else
                {
                    entId = 1;
                }
                var cacheKey = new Tuple<int,byte,int>(fyId, glPeriod, entId);
                decimal value;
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
                return "GetPeriodEarnedHours";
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
