using System;
using System.Collections.Generic;
using DevExpress.XtraReports.Expressions;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Custom Report Function for getting a GL Period start date from the WELVOLIA Database (WSISQL_Live)
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class GetGLPeriodStartDate : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// Static, so one cache is shared by every instance and report in the process; this class
        /// never reads or writes it.
        /// </summary>
        public static Dictionary<Tuple<int, byte, int>, DateTime> AllValuesDict =
            new Dictionary<Tuple<int, byte, int>, DateTime>();
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "GetGLPeriodStartDate(fy_id, gl_period, ent_id <optional>, diff_gl_period <optional>) returns the GL Period start date." +
                                                          "<br>Defaults: ent_id=1; diff_gl_period=0"+
                                                          "Ex: GetGLPeriodStartDate(16, 11) Returns 2024-02-01" +
                                                          "<br>Ex: GetGLPeriodStartDate(16, 11, 1) Returns 2024-02-01" +
                                                          "<br>Ex: GetGLPeriodStartDate(16, 11, 1, -2) Returns 2023-12-01" +
                                                          "<br>Gets the GL Period start date fiscal year, gl period, and entity (optional...default value is 1 for not-coded)." +
                                                          "<br>The diff GL Period parameter (default 0) allows you to modify the year/gl period result " +
                                                          "and add or subtract GL Periods to get a new result" +
                                                          "<br>"; } }

        /// <summary>
        /// Must be 2, 3, or 4 arguments.
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count >= this.MinOperandCount && count <= this.MaxOperandCount;
        }
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            // The first two operands are required integers; the optional ones also accept a null
            // type so an empty field can be passed.
            switch (operandIndex)
            {
                case 0:
                    return type != null && type.IsInteger();
                case 1:
                    return type != null && type.IsInteger();
                case 2:
                case 3:
                    return type == null || type.IsInteger();
                default:
                    break;
            }            
            return false;
        }

        public override int MaxOperandCount
        {
            get { return 4; }
        }
        public override int MinOperandCount
        {
            get { return 2; }
        }

        /// <summary>
        /// returns the GL Period start date.
        /// </summary>
        /// <param name="operands">Must be 2, 3, or 4 integer operands: fiscal year id, GL period, entity id (optional), GL period difference (optional).</param>
        /// <returns>DateTime</returns>
        public override object Evaluate(params object[] operands)
        {
            // The engine may call Evaluate without checking the count, so out-of-range counts
            // yield null instead of an index error.
            if (operands == null || operands.Length < this.MinOperandCount ||
                operands.Length > this.MaxOperandCount)
            {
                return null;
            }

            // A null fiscal year id or period has no meaningful date, so the result is null.
            if (operands[0] == null || operands[1] == null)
            {
                return null;
            }

            try
            {
                int fyId = Convert.ToInt32(operands[0]);
                // Convert.ToByte throws for values below 0 or above 255; the catch below turns
                // that into a null result.
                byte glPeriod = Convert.ToByte(operands[1]);
                int entId;
                if (operands.Length >= 3 && operands[2] != null)
                {
                    entId = Convert.ToInt32(operands[2]);
                }
                else
                {
                    // Entity 1 is used when the operand is omitted or null.
                    entId = 1;
                }
                int diffGLPeriod;
                if (operands.Length >= 4 && operands[3] != null)
                {
                    diffGLPeriod = Convert.ToInt32(operands[3]);
                } 
                else 
                { 
                    // No offset when omitted or null, so the requested period itself is used.
                    diffGLPeriod = 0; 
                }
                // The period arithmetic and lookup live in ReportFuncUtils; any exception it
                // throws also gives null.
                return ReportFuncUtils.CalcGLPeriodStartDate(fyId, glPeriod, entId, diffGLPeriod);
            }
            catch (Exception) { }
            return null;
        }
        public override string Name
        {
            get
            {
                return "GetGLPeriodStartDate";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands">Must be 2, 3, or 4 integer operands: fiscal year id, GL period, entity id (optional), GL period difference (optional).</param>
        /// <returns>Returns a System.DateTime object</returns>
        public override Type ResultType(params Type[] operands)
        {
            return typeof(DateTime);
        }

    }
}
