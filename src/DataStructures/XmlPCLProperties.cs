using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;

namespace WELVOLIA.ReportUtils.DataStructures
{
	/// <summary>
	/// Provides xml serial-/deserialization functionality for the <see cref="CompositeLink"/>/<see cref="PrintableComponentLink"/> class and objects which contain serializable instances of <see cref="CompositeLink"/>/<see cref="PrintableComponentLink"/> objects.
	/// </summary>
	/// <remarks>This class is intended to support serialization/deserialization of <see cref="CompositeLink"/>/<see cref="PrintableComponentLink"/> associated objects using a native .NET mechanism (i.e. <see cref="System.Xml.Serialization.XmlSerializer"/> class). This class provides all <see cref="CompositeLink"/>/<see cref="PrintableComponentLink"/> object settings that can be serialized.</remarks>
	[Serializable, System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public class XmlPCLProperties : IDisposable {
		
		#region IDisposable Members
		/// <summary>
		/// Standard dispose pattern; there is no finalizer, so SuppressFinalize only keeps the
		/// pattern consistent for subclasses that add one.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing) {
			if(disposing) {
				// Drops the references to the copied margin objects so a disposed holder keeps no
				// print settings alive.
				Margins = null;
				MinMargins = null;
			}
		}
		#endregion
		
		public XmlPCLProperties() {	}
		/// <summary>
		/// Captures every serializable page setting of the link so it can be saved with
		/// XmlSerializer and reapplied later.
		/// </summary>
		public XmlPCLProperties(CompositeLink cl) {
			CustomPaperSize = cl.CustomPaperSize;
			Landscape = cl.Landscape;
			Margins = cl.Margins;
			MinMargins = cl.MinMargins;
			PaperKind = cl.PaperKind;
			// The scale factor is read from the generated document, not the link, so the link must
			// already have a PrintingSystem with a document.
			ScaleFactor = cl.PrintingSystem.Document.ScaleFactor;
		}
		/// <summary>
		/// Same capture as the CompositeLink constructor; keep the two in step when a setting is
		/// added.
		/// </summary>
		public XmlPCLProperties(PrintableComponentLink pcl) {
			CustomPaperSize = pcl.CustomPaperSize;
			Landscape = pcl.Landscape;
			Margins = pcl.Margins;
			MinMargins = pcl.MinMargins;
			PaperKind = pcl.PaperKind;
			ScaleFactor = pcl.PrintingSystem.Document.ScaleFactor;
		}
		#region DataMembers
		public System.Drawing.Size CustomPaperSize { get; set; }
		public bool Landscape { set; get; }
		public System.Drawing.Printing.Margins Margins { get; set; }
		public System.Drawing.Printing.Margins MinMargins { get; set; }
		public System.Drawing.Printing.PaperKind PaperKind { get; set; }
		public float ScaleFactor { set; get; }
		#endregion
	}
}
