using DevExpress.XtraReports.Expressions;
using System;

namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Custom Report Function for converting byte arrays to strings.
    /// Supports XtraReports Custom Functions nuget package
    /// Does not support in the report designer custom expression editor
    /// </summary>
    public class ByteArrayToString : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "ByteArrayToString(byteArray)Converts a byte array to a string using Default Encoding"; } }

        /// <summary>
        /// Must be only 1 argument and it must be a Byte Array
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            return count == 1;
        }
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            // Any operand type is accepted at design time; a non byte array operand is only caught
            // in Evaluate, which then returns an empty string.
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
        /// Decodes a byte array to a string and returns the string
        /// </summary>
        /// <param name="operands">Must be 1 operand and it must be a Byte Array</param>
        /// <returns>String decoded from Byte array. If operand element [0] is not a Byte Array then returns empty string ""</returns>
        public override object Evaluate(params object[] operands)
        {
            // Null or any non byte[] value (for example a string) falls through to the empty
            // string result rather than null.
            if (operands[0] is Byte[])
            {
                // The decoding itself, including which encoding is used, is done by
                // ReportFuncUtils.ByteArrayToString.
                return ReportFuncUtils.ByteArrayToString(operands[0] as Byte[]);
            }

            return "";
        }
        public override string Name
        {
            get
            {
                return "ByteArrayToString";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands">Must be 1 operand and it must be a Byte Array</param>
        /// <returns>Returns a System.String object</returns>
        public override System.Type ResultType(params System.Type[] operands)
        {
            return typeof(string);
        }

    }
}
