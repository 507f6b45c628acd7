using DevExpress.XtraReports.Expressions;
using System;
using System.Collections.Generic;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Custom Report Function using String.Format
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class StringFormat : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "StringFormat(baseString, arg0, ...)" +
                                                          "Note: Takes 1 or more arguments.  Every argument is passed as an 0 based index" +
                                                          "<br>" +
                                                          "Ex: StringFormat('The {0} brown {1}', 'quick', 'fox')"; } }

        /// <summary>
        /// Can be any arguments width more than 0
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count > 0;
        }

        /// <summary>
        /// Any types are accepted; every argument is formatted through string.Format.
        /// </summary>
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            return true;
        }

        public override int MaxOperandCount
        {
            get { return -1; }
        }
        public override int MinOperandCount
        {
            get { return 1; }
        }

        /// <summary>
        /// returns the base string formatted with the remaining arguments
        /// </summary>
        /// <param name="operands">0 = string.  1..n = params passed into baseString</param>
        /// <returns>object</returns>
        public override object Evaluate(params object[] operands)
        {
            if(operands == null || operands.Length == 0)
            {
                return "";
            }
            // The first operand is the format string; a null one gives an empty format.
            string format = Convert.ToString(operands[0]);
            // With only a format string it is returned as is, so braces in it are not processed.
            if(operands.Length == 1)
            {
                return format;
            }
            // Drops the format string so argument 0 of the format maps to the second operand.
            var list = new List<object>(operands);
            list.RemoveAt(0);
            object[] objs = list.ToArray();
            // A placeholder index beyond the supplied arguments makes string.Format throw; there
            // is no catch here.
            return string.Format(format, objs);            
        }

        public override string Name
        {
            get
            {
                return "StringFormat";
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
