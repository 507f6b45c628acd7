/*
 * Round-trips ReportBandsInfo and XmlPCLProperties through SerializeObjectHelper's three forms:
 * compressed byte arrays, compressed files and XML files. Bytes that are not Deflate data must be
 * refused. A link's page settings and its document's scale factor must survive a compressed round
 * trip, for both a single and a composite link.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using WELVOLIA.ReportUtils.DataStructures;
using Xunit;

namespace WELVOLIA.ReportUtils.Tests
{
    public class SerializationTests
    {
        static void AssertEqual(ReportBandsInfo expected, ReportBandsInfo actual)
        {
            // Compares the six fields one by one in a single array, so the check does not depend
            // on how ReportBandsInfo defines equality, and a failure shows every value.
            Assert.Equal(
                new object[] { expected.ro_id, expected.ro_band_name, expected.ro_group_by, expected.ro_sort_order, expected.ro_group_level, expected.ro_band_default_visible },
                new object[] { actual.ro_id, actual.ro_band_name, actual.ro_group_by, actual.ro_sort_order, actual.ro_group_level, actual.ro_band_default_visible });
        }

        [Fact]
        public void SerializeObjectHelper_BringsAnObjectBackThroughBytesAndFiles()
        {
            // A null group level and a false default visibility check that empty and false values
            // survive too.
            var info = new ReportBandsInfo(4, "GroupFooterBand", "Region, City", 6, null, false);
            var compressedFile = Path.GetTempFileName();
            var xmlFile = Path.GetTempFileName();
            // Both temp files are deleted in finally even when an assertion fails.
            try
            {
                AssertEqual(info, SerializeObjectHelper.DeSerializeCompressedByteArrayToObj<ReportBandsInfo>(
                    SerializeObjectHelper.SerializeObjCompressToByteArray(info)));

                SerializeObjectHelper.SerializeObjCompressToFile(info, compressedFile);
                AssertEqual(info, SerializeObjectHelper.DeSerializeCompressedFileToObj<ReportBandsInfo>(compressedFile));

                SerializeObjectHelper.SerializeObjectToXML(info, xmlFile);
                // The XML form writes each field as an element named after it.
                Assert.Contains("<ro_group_by>Region, City</ro_group_by>", File.ReadAllText(xmlFile));
                AssertEqual(info, SerializeObjectHelper.DeSerializeXMLObject<ReportBandsInfo>(xmlFile));
            }
            finally
            {
                File.Delete(compressedFile);
                File.Delete(xmlFile);
            }
        }

        [Fact]
        public void SerializeObjectHelper_RefusesBytesThatAreNotDeflateData()
        {
            // Any exception type passes. The test only requires that invalid input throws rather
            // than returning an object.
            Assert.ThrowsAny<Exception>(() =>
                SerializeObjectHelper.DeSerializeCompressedByteArrayToObj<ReportBandsInfo>(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void XmlPCLProperties_KeepsTheLinksPageSettings(bool composite)
        {
            var printingSystem = new PrintingSystem();
            // ScaleFactor is set on the printing system's document rather than on the link, yet
            // the captured properties are expected to carry it.
            printingSystem.Document.ScaleFactor = 0.75f;
            LinkBase link = composite ? (LinkBase)new CompositeLink(printingSystem) : new PrintableComponentLink(printingSystem);
            link.CustomPaperSize = new Size(827, 1169);
            link.Landscape = true;
            link.Margins = new Margins(10, 20, 30, 40);
            link.MinMargins = new Margins(5, 5, 5, 5);
            link.PaperKind = PaperKind.A4;

            var properties = composite ? new XmlPCLProperties((CompositeLink)link) : new XmlPCLProperties((PrintableComponentLink)link);
            var loaded = SerializeObjectHelper.DeSerializeCompressedByteArrayToObj<XmlPCLProperties>(
                SerializeObjectHelper.SerializeObjCompressToByteArray(properties));

            Assert.Equal(new Size(827, 1169), loaded.CustomPaperSize);
            Assert.True(loaded.Landscape);
            Assert.Equal(new Margins(10, 20, 30, 40), loaded.Margins);
            Assert.Equal(new Margins(5, 5, 5, 5), loaded.MinMargins);
            Assert.Equal(PaperKind.A4, loaded.PaperKind);
            Assert.Equal(0.75f, loaded.ScaleFactor);

            // Dispose sets both margin objects to null.
            loaded.Dispose();
            Assert.Null(loaded.Margins);
            Assert.Null(loaded.MinMargins);
        }
    }
}
