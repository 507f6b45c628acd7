// Stand-in for DevExpress XtraPrinting and XtraPrintingLinks (see README.md): an image handle for
// report functions, a printing system with its document's scale factor, and the page settings of
// the print links, held in System.Drawing.Printing types.
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraPrinting.Drawing
{
    /// <summary>
    /// An image that a report function hands back; the stand-in draws nothing.
    /// </summary>
    public class ImageSource
    {
    }
}

namespace DevExpress.XtraPrinting
{
    public class PrintingSystem
    {
        public Document Document { get; } = new Document();
    }

    public class Document
    {
        public float ScaleFactor { get; set; } = 1f;
    }

    /// <summary>
    /// Page settings shared by the print links.
    /// </summary>
    public abstract class LinkBase
    {
        protected LinkBase(PrintingSystem printingSystem)
        {
            PrintingSystem = printingSystem;
        }

        public PrintingSystem PrintingSystem { get; private set; }
        public Size CustomPaperSize { get; set; }
        public bool Landscape { get; set; }
        public Margins Margins { get; set; } = new Margins();
        public Margins MinMargins { get; set; } = new Margins(0, 0, 0, 0);
        public PaperKind PaperKind { get; set; } = PaperKind.Letter;
    }
}

namespace DevExpress.XtraPrintingLinks
{
    public class PrintableComponentLink : LinkBase
    {
        public PrintableComponentLink(PrintingSystem printingSystem) : base(printingSystem)
        {
        }
    }

    public class CompositeLink : LinkBase
    {
        public CompositeLink(PrintingSystem printingSystem) : base(printingSystem)
        {
        }
    }
}
