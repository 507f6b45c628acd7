/*
 * Picks one image for a report expression by comparing a single decimal value against a list of
 * thresholds with a chosen operator. The operands are laid out as operator text, value, null image
 * and else image, then value/image pairs. IsValidOperandCount and IsValidOperandType check that
 * layout when the expression is bound. Evaluate then walks the pairs in order and returns the
 * image of the first pair whose comparison holds. It falls back to the null image when the value
 * is empty, to the else image when no pair matches, and to null if anything throws.
 */
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraPrinting.Drawing;
using System;


namespace WELVOLIA.ReportUtils.CustomReportFunctions{
    /// <summary>
    /// Xtra Reports Custom Report Function for choosing a Constant Embedded Image based on if/else comparisons Image Based
    /// </summary>
    public class ImageHelperCompareValue : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// The Category of the Custom Function
        /// </summary>
        public override string FunctionCategory { get { return "WELVOLIA";} }

        /// <summary>
        /// The Description of the Custom Function
        /// </summary>
        public override string Description { get { return "ImageHelperCompareValue(string operator, decimalValue, nullImage, elseImage, value1, image1, value2, image2, ...)" +
                                                          "<br><br>Does a comparison of different numbers/expressions without requiring to re-evaluate the expression each time for each comparison." +
                                                          "<br>This can speed up expressions that require use of the group expressions.  Ex: [][^.[Col1] == [Col1]].Sum([Col2])." +
                                                          "<br>Note: Takes 6 arguments minimum (can take 8, 10, 12, etc.)." +
                                                          "<br>Ex: ImageHelperCompareValue('<=', abs([decimal_expression]), Images.NullImage, Images.ElseImage, [value_to_compare1], Images.Image1, [value_to_compare2], Images.Image2)" +
														  "<br><br>The above example translates internally to something like this: if abs([decimal_expression]) is null then Images.NullImage" + 
														  "<br>else if abs([decimal_expression]) <= [value_to_compare1] then Images.Image1" +
														  "<br>else if abs([decimal_expression]) <= [value_to_compare2] then Images.Image2" +
														  "<br>else Images.ElseImage"; } }

        /// <summary>
        /// Must be 6 or more arguments, with the number being divisble by 2 (6, 8, 10 etc.)
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public override Boolean IsValidOperandCount(Int32 count)
        {
            // Six is the four fixed operands plus one value/image pair, and an even count keeps
            // every compare value paired with an image; for example, 7 is rejected because the
            // last value would have no image.
            return count >= 6 && count % 2 == 0;
        }
        public override Boolean IsValidOperandType(Int32 operandIndex, Int32 operandCount, System.Type type)
        {
            // The operator slot must be typed exactly as string, so a null type is rejected here.
            if (operandIndex == 0)
            {
                if (type != typeof(string))
                {
                    return false;
                }
            }

            if (operandIndex == 1)
            {
                if (!type.IsNumeric())
                {
                    return false;
                }
            }

            // The null and else image slots accept a null type (no static type known) or
            // ImageSource.
            if (operandIndex == 2 || operandIndex == 3)
            {
                if (type != null && type != typeof(ImageSource))
                {
                    return false;
                }
            }

            // From index 4 on, even indexes are compare values and odd indexes are their images,
            // matching the i and i+1 stepping in Evaluate.
            if (operandIndex >= 4)
            {
                if (operandIndex % 2 == 0 && !type.IsNumeric())
                {
                    return false;
                }

                if (operandIndex % 2 == 1 && type != null && type != typeof(ImageSource))
                {
                    return false;
                }
            }
            return true;
        }
        public override int MaxOperandCount
        {
            get { return -1; }
        }
        public override int MinOperandCount
        {
            get { return 6; }
        }

        /// <summary>
        /// Gets an image null or else image if any of the comparion values are null, else based on if/else logic for the 
        /// comparison operator and value compared against operand's 2 onwards
        /// </summary>
        /// <param name="operands"></param>
        /// <returns>ImageSource</returns>
        public override object Evaluate(params object[] operands)
        {
            if (operands == null || operands.Length < 6)
            {
                return null;
            }
            try
            {
                // Any operator text not listed in the switch below falls to the equality test in
                // its default branch.
                string compareOperator = operands[0].ToString();
                // An empty value becomes null; any other value goes through Convert.ToDecimal, and
                // if that throws, the catch makes the whole call return null.
                decimal? val = DataTypeUtils.IsEmpty(operands[1]) ? (decimal?) null : Convert.ToDecimal(operands[1]);
                var nullImage = (!DataTypeUtils.IsEmpty(operands[2]) && operands[2] is ImageSource)
                    ? (ImageSource) operands[2]
                    : null;
                // When the value is empty, the null image is returned before the else image or any
                // pair is read.
                if (!val.HasValue)
                {
                    return nullImage;
                }
                var elseImage = (!DataTypeUtils.IsEmpty(operands[3]) && operands[3] is ImageSource)
                    ? (ImageSource) operands[3]
                    : null;
                // Pairs are tested in order and the first match wins, so with '<=' the thresholds
                // should ascend. Example: value 7, '<=', pairs (5, A), (10, B): 7 <= 5 fails, 7 <=
                // 10 holds, so B is returned.
                for (int i = 4; i < operands.Length; i+=2)
                {
                    decimal valCompareTo = Convert.ToDecimal(operands[i]);
                    // An image operand that is empty or not an ImageSource becomes null, so a
                    // matching pair can still return null.
                    ImageSource img = (!DataTypeUtils.IsEmpty(operands[i+1])  && operands[i+1] is ImageSource)
                        ? (ImageSource) operands[i+1]
                        : null;
                    switch (compareOperator)
                    {
                        case "<":
                            if (val.Value < valCompareTo)
                            {
                                return img;
                            }
                            break;
                        case ">":
                            if (val.Value > valCompareTo)
                            {
                                return img;
                            }
                            break;
                        case "<=":
                            if (val.Value <= valCompareTo)
                            {
                                return img;
                            }
                            break;
                        case ">=":
                            if (val.Value >= valCompareTo)
                            {
                                return img;
                            }
                            break;
                        // "!=" and "<>" are treated as the same not-equal test.
                        case "!=":
                        case "<>":
                            if (val.Value != valCompareTo)
                            {
                                return img;
                            }
                            break;
                        // Covers "==", "=" and any other operator text, all compared for equality.
                        default:
                            if (val.Value == valCompareTo)
                            {
                                return img;
                            }
                            break;
                    }
                }
                // Reached only when no pair matched the value.
                return elseImage;
            }
            catch (Exception) { }
            // Reached only after an exception inside the try block.
            return null;
        }
        public override string Name
        {
            get
            {
                return "ImageHelperCompareValue";
            }
        }

        /// <summary>
        /// The result type of this function
        /// </summary>
        /// <param name="operands"></param>
        /// <returns>Returns DevExpress.XtraPrinting.Drawing.ImageSource object</returns>
        public override System.Type ResultType(params Type[] operands)
        {
            // The declared result type is ImageSource whatever operand types are passed.
            return typeof(ImageSource);
        }

    }
}
