// Stand-in for DevExpress XtraReports (see README.md): the base class that the report engine
// knows custom report functions by, with the members that src/ overrides.
using System;

namespace DevExpress.XtraReports.Expressions
{
    public abstract class ReportCustomFunctionOperatorBase
    {
        public abstract string Name { get; }
        public abstract string FunctionCategory { get; }
        public abstract string Description { get; }
        public abstract int MaxOperandCount { get; }
        public abstract int MinOperandCount { get; }
        public abstract bool IsValidOperandCount(int count);
        public abstract bool IsValidOperandType(int operandIndex, int operandCount, Type type);
        public abstract object Evaluate(params object[] operands);
        public abstract Type ResultType(params Type[] operands);
    }
}
