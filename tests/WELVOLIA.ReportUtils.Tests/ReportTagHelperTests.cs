/*
 * Tests ReportTagHelper: detecting a Tag reference in layout bytes, and copying footer label
 * summaries into their Tags while the report prints.
 */
using System.Linq;
using System.Text;
using DevExpress.XtraReports.UI;
using Xunit;

namespace WELVOLIA.ReportUtils.Tests
{
    public class ReportTagHelperTests
    {
        [Fact]
        public void ReportReferencesTag_FindsTagInAnyCase()
        {
            // Only a Tag reached through [ReportItems] counts, matched regardless of case. A bare
            // [Tag] does not.
            Assert.True(ReportTagHelper.ReportReferencesTag(Encoding.UTF8.GetBytes("Expression=\"[ReportItems].[xrLabel1].[TAG]\"")));
            Assert.False(ReportTagHelper.ReportReferencesTag(Encoding.UTF8.GetBytes("Expression=\"[Tag]\"")));
            Assert.True(ReportTagHelper.ReportReferencesTag(TestReports.Sales("[ReportItems].[xrLabel1].[Tag]")));
            Assert.False(ReportTagHelper.ReportReferencesTag(TestReports.Sales("[amount]")));
        }

        [Theory]
        [InlineData(true, "[ReportItems].[xrLabel1].[Tag]", true)]
        [InlineData(true, "[amount]", false)]
        [InlineData(false, "[amount]", true)]
        public void ReportAttachBeforePrint_PutsTheFooterSummaryInTheTag(bool onlyAttachIfTagReferenced, string expression, bool attached)
        {
            var report = TestReports.Sales(expression);
            var footerLabels = report.AllControls<GroupFooterBand>().Single().AllControls<XRLabel>().ToList();
            footerLabels[1].Tag = "old";

            ReportTagHelper.ReportAttachBeforePrint(report, onlyAttachIfTagReferenced);
            // Building the document runs the print events, which is when an attached handler
            // writes the Tags.
            report.CreateDocument();

            // When attached, xrLabel1 holds its amount sum, 10 + 20.5 = 30.5 as a decimal. Only
            // the second case, which asks for a Tag reference and finds none, skips attaching.
            Assert.Equal(attached ? (object)30.5m : "old", footerLabels[0].Tag);
            // A label with no summary gets its null result too.
            Assert.Equal(attached ? null : "old", footerLabels[1].Tag);
        }
    }
}
