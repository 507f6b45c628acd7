/*
 * Tests each custom report function through Evaluate, IsValidOperandCount and IsValidOperandType,
 * the members the report engine calls. The GL period functions read static caches, so the
 * constructor clears and refills both caches before every test. The earned-hours functions share
 * one theory, which fills each function's own cache. The tests pin down the edge cases: which
 * inputs give null or an empty string, how optional operands default, and how values are compared,
 * shifted or converted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Expressions;
using WELVOLIA.ReportUtils.CustomReportFunctions;
using Xunit;

namespace WELVOLIA.ReportUtils.Tests
{
    public class CustomReportFunctionsTests
    {
        static readonly DateTime Feb7 = new DateTime(2022, 2, 7);

        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test. The
        /// dictionaries it fills are static and shared by every test that reads them.
        /// </summary>
        public CustomReportFunctionsTests()
        {
            // As the application fills the caches from its database: fiscal year ids 15 and 16,
            // that is fiscal years 2022 and 2023, with periods 1..12 starting in April.
            GetGLPeriodStartDate.AllValuesDict.Clear();
            // Both caches are cleared because entries written by earlier tests would otherwise
            // change the index arithmetic of the period shifts.
            GetGLPeriodFYStartDate.AllValuesDict.Clear();
            for (int year = 0; year < 2; year++)
            {
                for (byte period = 1; period <= 12; period++)
                {
                    // For example, year 1 and period 11 give 2023-04-01 plus 10 months, which is
                    // 2024-02-01.
                    var start = new DateTime(2022 + year, 4, 1).AddMonths(period - 1);
                    GetGLPeriodStartDate.AllValuesDict[Tuple.Create(15 + year, period, 1)] = start;
                    // The same start date is stored under two kinds of key: the fiscal year id (15
                    // or 16) and the fiscal year itself (2022 or 2023). Each function reads only
                    // its own cache.
                    GetGLPeriodFYStartDate.AllValuesDict[Tuple.Create(2022 + year, period, 1)] = start;
                }
            }
        }

        [Fact]
        public void ByteArrayToString_DecodesBytesAndGivesEmptyForOtherValues()
        {
            var function = new ByteArrayToString();
            Assert.Equal("Hello", function.Evaluate(Encoding.Default.GetBytes("Hello")));
            // A string is not a byte array, so it gives an empty string rather than being
            // converted.
            Assert.Equal("", function.Evaluate("Hello"));
            // The array is passed explicitly so that Evaluate receives one null operand rather
            // than a null operand array.
            Assert.Equal("", function.Evaluate(new object[] { null }));
        }

        [Fact]
        public void DateToString_FormatsWithMaskAndLanguage()
        {
            var function = new DateToString();
            Assert.Equal("2022-02-07", function.Evaluate(Feb7, "yyyy-MM-dd"));
            Assert.Equal("février 2022", function.Evaluate(Feb7, "MMMM yyyy", "fr"));
        }

        [Fact]
        public void DateToString_MissingLanguageIsEnglish_EmptyMaskOrUnknownCultureGiveNull()
        {
            var function = new DateToString();
            // Leaving out the language, or passing null or an empty string, all give the same
            // English month name.
            Assert.Equal("February 2022", function.Evaluate(Feb7, "MMMM yyyy"));
            Assert.Equal("February 2022", function.Evaluate(Feb7, "MMMM yyyy", null));
            Assert.Equal("February 2022", function.Evaluate(Feb7, "MMMM yyyy", ""));
            Assert.Null(function.Evaluate(Feb7, ""));
            // An unknown name expects null rather than the CultureNotFoundException that
            // ReportFuncUtils.GetCulture throws.
            Assert.Null(function.Evaluate(Feb7, "MMMM yyyy", "zz-unknown"));
            Assert.Null(function.Evaluate(null, "yyyy"));
            // A call with only the date still gives null.
            Assert.Null(function.Evaluate(Feb7));
        }

        [Fact]
        public void DateToString_AcceptsADateAMaskAndAnOptionalLanguage()
        {
            var function = new DateToString();
            Assert.True(function.IsValidOperandCount(2) && function.IsValidOperandCount(3));
            Assert.False(function.IsValidOperandCount(1) || function.IsValidOperandCount(4));
            Assert.True(function.IsValidOperandType(0, 2, typeof(DateTime)));
            Assert.False(function.IsValidOperandType(0, 2, typeof(string)));
            Assert.False(function.IsValidOperandType(1, 2, typeof(int)));
            // A null type is accepted for the optional language at index 2.
            Assert.True(function.IsValidOperandType(2, 3, null));
            // Index 3 is out of range, because at most three operands are allowed.
            Assert.False(function.IsValidOperandType(3, 4, typeof(string)));
        }

        /// <summary>
        /// The quarter is (glPeriod + 2) / 3 in integer division: 9 gives 11 / 3 = 3, 3 gives 5 / 3
        /// = 1, 4 gives 2 and 12 gives 14 / 3 = 4. The "9" row shows that a string period is
        /// converted first.
        /// </summary>
        [Theory]
        [InlineData(9, null, "QTR 3")]
        [InlineData(9, "Quarter", "Quarter 3")]
        [InlineData("9", null, "QTR 3")]
        [InlineData(1, null, "QTR 1")]
        [InlineData(3, null, "QTR 1")]
        [InlineData(4, null, "QTR 2")]
        [InlineData(12, null, "QTR 4")]
        public void GLPeriodToQuarterText_GivesTheQuarter(object glPeriod, string text, string expected)
        {
            var function = new GLPeriodToQuarterText();
            // A null text selects the one-operand call, so the expected "QTR" is the function's
            // own default label.
            Assert.Equal(expected, text == null ? function.Evaluate(glPeriod) : function.Evaluate(glPeriod, text));
        }

        [Fact]
        public void GetGLPeriodStartDate_ShiftsThroughTheCachedPeriods()
        {
            var function = new GetGLPeriodStartDate();
            // With no shift, (16, 11) gives 2024-02-01.
            Assert.Equal(new DateTime(2024, 2, 1), function.Evaluate(16, 11));
            Assert.Equal(new DateTime(2023, 12, 1), function.Evaluate(16, 11, 1, -2));
            // A shift can cross fiscal years. (16, 1) is at index 12, and one step back is index
            // 11, which is (15, 12) at 2023-03-01.
            Assert.Equal(new DateTime(2023, 3, 1), function.Evaluate(16, 1, 1, -1));
            // A null entity gives the entity-1 result: one step forward from (15, 12), index 11,
            // reaches (16, 1) at 2023-04-01.
            Assert.Equal(new DateTime(2023, 4, 1), function.Evaluate(15, 12, null, 1));
        }

        [Fact]
        public void GetGLPeriodStartDate_GivesNullOutsideTheCache()
        {
            var function = new GetGLPeriodStartDate();
            // (16, 12) is the last of the 24 periods, at index 23, so moving forward 1 reaches
            // index 24, which equals the count and gives null.
            Assert.Null(function.Evaluate(16, 12, 1, 1));
            Assert.Null(function.Evaluate(15, 1, 1, -1));
            Assert.Null(function.Evaluate(17, 1));
            Assert.Null(function.Evaluate(16, 11, 2));
            Assert.Null(function.Evaluate(16, null));
            // 300 does not fit in a byte, so no cached period can match it.
            Assert.Null(function.Evaluate(16, 300));
            Assert.Null(function.Evaluate(16));
        }

        [Fact]
        public void GetGLPeriodStartDate_TakesTwoRequiredAndTwoOptionalIntegers()
        {
            var function = new GetGLPeriodStartDate();
            Assert.True(function.IsValidOperandCount(2) && function.IsValidOperandCount(4));
            Assert.False(function.IsValidOperandCount(1) || function.IsValidOperandCount(5));
            Assert.True(function.IsValidOperandType(1, 2, typeof(byte)));
            // Null is rejected for the required period but accepted at index 3 for an optional
            // operand.
            Assert.False(function.IsValidOperandType(1, 2, null));
            Assert.True(function.IsValidOperandType(3, 4, null));
            // Decimal is rejected at index 2, an integer slot, even though decimal is accepted as
            // a value elsewhere.
            Assert.False(function.IsValidOperandType(2, 4, typeof(decimal)));
        }

        [Fact]
        public void GetGLPeriodFYStartDate_ReadsItsOwnCacheByFiscalYear()
        {
            var function = new GetGLPeriodFYStartDate();
            Assert.Equal(new DateTime(2024, 2, 1), function.Evaluate(2023, 11));
            Assert.Equal(new DateTime(2023, 3, 1), function.Evaluate(2023, 1, 1, -1));
            // 16 is a fiscal year id, not a fiscal year, so the fiscal-year cache does not find
            // it.
            Assert.Null(function.Evaluate(16, 11));
        }

        /// <summary>
        /// Each row pairs a function with its own static cache, so one theory covers all of them.
        /// The constructor does not clear these caches, so the entries written below stay in place
        /// for later rows and tests.
        /// </summary>
        public static IEnumerable<object[]> EarnedHoursFunctions()
        {
            yield return new object[] { new GetPeriodEarnedHours(), GetPeriodEarnedHours.AllValuesDict };
            yield return new object[] { new GetPeriodYTDEarnedHours(), GetPeriodYTDEarnedHours.AllValuesDict };
            yield return new object[] { new GetPayPeriodEarnedHours(), GetPayPeriodEarnedHours.AllValuesDict };
            yield return new object[] { new GetPayPeriodYTDEarnedHours(), GetPayPeriodYTDEarnedHours.AllValuesDict };
        }

        [Theory]
        [MemberData(nameof(EarnedHoursFunctions))]
        public void EarnedHours_GiveTheCachedValueOrNull(ReportCustomFunctionOperatorBase function,
            Dictionary<Tuple<int, byte, int>, decimal> cache)
        {
            cache[Tuple.Create(14, (byte)5, 1)] = 166.25m;
            cache[Tuple.Create(14, (byte)5, 2)] = 0m;
            Assert.Equal(166.25m, function.Evaluate(14, 5, 1));
            // Leaving out the entity or passing null both read entity 1, the same as passing 1
            // explicitly.
            Assert.Equal(166.25m, function.Evaluate(14, 5));
            Assert.Equal(166.25m, function.Evaluate(14, 5, null));
            // A stored 0 is returned as 0, not null, so zero hours can be told apart from a
            // missing entry.
            Assert.Equal(0m, function.Evaluate(14, 5, 2));
            Assert.Null(function.Evaluate(14, 6));
            Assert.Null(function.Evaluate(null, 5));
            // 256 is one more than the largest byte, so the lookup gives null.
            Assert.Null(function.Evaluate(14, 256));
            Assert.True(function.IsValidOperandType(0, 3, typeof(decimal)) && function.IsValidOperandType(2, 3, null));
            Assert.False(function.IsValidOperandType(0, 3, typeof(string)));
        }

        /// <summary>
        /// Assert.Same compares references, so these four distinct instances show which image
        /// operand was returned.
        /// </summary>
        static readonly ImageSource NullImage = new ImageSource(), ElseImage = new ImageSource(),
            ImageA = new ImageSource(), ImageB = new ImageSource();

        [Fact]
        public void ImageHelperCompareValue_PicksTheFirstMatchingImage()
        {
            var function = new ImageHelperCompareValue();
            // The operands are the operator, the value, the image for null, the image for no
            // match, and then (threshold, image) pairs. The value is compared against each
            // threshold in turn: 5 <= 3 fails and 5 <= 10 holds, so the result is ImageB.
            Assert.Same(ImageB, function.Evaluate("<=", 5, NullImage, ElseImage, 3, ImageA, 10, ImageB));
            Assert.Same(NullImage, function.Evaluate("<=", null, NullImage, ElseImage, 3, ImageA, 10, ImageB));
            // DBNull counts as empty, just as null does, and gives the null image.
            Assert.Same(NullImage, function.Evaluate("<=", DBNull.Value, NullImage, ElseImage, 3, ImageA, 10, ImageB));
            Assert.Same(ElseImage, function.Evaluate("<=", 50, NullImage, ElseImage, 3, ImageA, 10, ImageB));
            // A threshold that is not a number gives null instead of an image.
            Assert.Null(function.Evaluate("<=", 5, NullImage, ElseImage, "x", ImageA));
        }

        /// <summary>
        /// Each row compares the value against threshold 3 and then threshold 10. For example,
        /// "&lt;" with 3 fails at 3 &lt; 3 and holds at 3 &lt; 10, giving B, while "=" with 4
        /// matches neither threshold and gives the else image.
        /// </summary>
        [Theory]
        [InlineData("<", 3, "B")]
        [InlineData(">", 5, "A")]
        [InlineData(">=", 3, "A")]
        [InlineData("!=", 3, "B")]
        [InlineData("<>", 3, "B")]
        [InlineData("=", 10, "B")]
        [InlineData("=", 4, "else")]
        public void ImageHelperCompareValue_ComparesWithEachOperator(string compareOperator, int value, string expected)
        {
            var images = new Dictionary<string, ImageSource> { { "A", ImageA }, { "B", ImageB }, { "else", ElseImage } };
            Assert.Same(images[expected], new ImageHelperCompareValue().Evaluate(compareOperator, value, NullImage, ElseImage, 3, ImageA, 10, ImageB));
        }

        [Fact]
        public void ImageHelperCompareValue_TakesAnOperatorAValueTwoImagesAndPairs()
        {
            var function = new ImageHelperCompareValue();
            // Four fixed operands are followed by complete (threshold, image) pairs, so 6 and 8
            // are valid counts. A count of 4 has no pair, and a count of 7 splits a pair.
            Assert.True(function.IsValidOperandCount(6) && function.IsValidOperandCount(8));
            Assert.False(function.IsValidOperandCount(4) || function.IsValidOperandCount(7));
            Assert.True(function.IsValidOperandType(0, 6, typeof(string)) && function.IsValidOperandType(1, 6, typeof(decimal)));
            Assert.False(function.IsValidOperandType(0, 6, typeof(int)) || function.IsValidOperandType(1, 6, typeof(string)));
            Assert.True(function.IsValidOperandType(2, 6, null) && function.IsValidOperandType(5, 6, typeof(ImageSource)));
            Assert.False(function.IsValidOperandType(3, 6, typeof(string)) || function.IsValidOperandType(5, 6, typeof(string)));
            // Index 4 is the first threshold, and it must not be a string.
            Assert.False(function.IsValidOperandType(4, 6, typeof(string)));
        }

        [Fact]
        public void SafeDivide_DividesAsDecimalAndGivesNullForZero()
        {
            var function = new SafeDivide();
            // The quotient is decimal: 200 / 25 gives 8m, not the integer 8.
            Assert.Equal(8m, function.Evaluate(200, 25));
            Assert.Null(function.Evaluate(200, 0));
            // Comparing exactly against 2m / 3m shows that the division itself is done in decimal,
            // not in double.
            Assert.Equal(2m / 3m, function.Evaluate(2, 3));
            Assert.Null(function.Evaluate(null, 3));
            // double.MaxValue exceeds the range of decimal, and the test expects null instead of
            // an overflow.
            Assert.Null(function.Evaluate(double.MaxValue, 3));
            Assert.False(function.IsValidOperandType(0, 2, typeof(string)));
        }

        [Fact]
        public void StringFormat_FillsThePlaceholders()
        {
            var function = new StringFormat();
            Assert.Equal("The quick brown fox", function.Evaluate("The {0} brown {1}", "quick", "fox"));
            // A format with no arguments comes back unchanged.
            Assert.Equal("{0}", function.Evaluate("{0}"));
            Assert.Equal("", function.Evaluate());
            Assert.Equal("", function.Evaluate(null, "quick"));
            // A placeholder with no matching argument is not caught: the FormatException from the
            // formatting reaches the caller.
            Assert.Throws<FormatException>(() => function.Evaluate("{1}", "a"));
        }

        [Fact]
        public void URLEncode_EncodesTextAndGivesEmptyForNull()
        {
            var function = new URLEncode();
            // A space becomes "+" and an ampersand becomes "%26", so the text can go into a query
            // string.
            Assert.Equal("a+b%26c", function.Evaluate("a b&c"));
            Assert.Equal("", function.Evaluate(new object[] { null }));
        }
    }
}
