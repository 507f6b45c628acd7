// Stand-in for DevExpress XtraReports (see README.md): reports, bands and controls; a layout saved
// as plain XML of its own and loaded back; a print pass that raises BeforePrint band by band and
// sums label summaries over the rows of a DataTable; the resources of a layout.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using DevExpress.XtraReports.Native;
using DevExpress.XtraReports.UserDesigner;

namespace DevExpress.XtraReports.UI
{
    public class XRControl : Component
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public List<XRControl> Controls { get; } = new List<XRControl>();

        public event CancelEventHandler BeforePrint;

        internal virtual IEnumerable<XRControl> Children { get { return Controls; } }

        /// <summary>
        /// Every control of type T nested below this one, depth first.
        /// </summary>
        public IEnumerable<T> AllControls<T>() where T : XRControl
        {
            foreach (var child in Children)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (var nested in child.AllControls<T>())
                {
                    yield return nested;
                }
            }
        }

        internal void OnBeforePrint()
        {
            // A handler's Cancel is ignored in this stub, whereas in XtraReports setting Cancel in
            // BeforePrint keeps the control from printing.
            BeforePrint?.Invoke(this, new CancelEventArgs());
        }
    }

    [Designer(typeof(ReportRootDesigner), typeof(IRootDesigner))]
    public class XtraReport : XRControl
    {
        public List<Band> Bands { get; } = new List<Band>();
        public object DataSource { get; set; }
        public object DataAdapter { get; set; }
        public string DataMember { get; set; }
        public string XmlDataPath { get; set; }

        public static event FilterComponentPropertiesEventHandler FilterComponentProperties;

        internal override IEnumerable<XRControl> Children { get { return Bands; } }

        internal static void OnFilterComponentProperties(FilterComponentPropertiesEventArgs e)
        {
            FilterComponentProperties?.Invoke(e.Component, e);
        }

        /// <summary>
        /// Raises BeforePrint of the bands above the rows, of the detail band once per row of
        /// DataSource (after every label summary has taken the row), then of the bands below.
        /// </summary>
        public void CreateDocument()
        {
            // This stub builds no pages. It only raises the events and fills the label summaries
            // from the rows of a DataTable, whereas XtraReports' CreateDocument generates the
            // printed document from any supported data source.
            var table = DataSource as DataTable;
            var rows = table == null ? new List<DataRow>() : table.Rows.Cast<DataRow>().ToList();
            var summaries = AllControls<XRLabel>().Select(label => label.Summary).ToList();
            summaries.ForEach(summary => summary.Reset());
            foreach (var band in Bands.Where(band => !(band is DetailBand) && !PrintsAfterRows(band)))
            {
                band.OnBeforePrint();
            }
            foreach (var row in rows)
            {
                summaries.ForEach(summary => summary.Add(row));
                foreach (var detail in Bands.OfType<DetailBand>())
                {
                    detail.OnBeforePrint();
                }
            }
            foreach (var band in Bands.Where(PrintsAfterRows))
            {
                band.OnBeforePrint();
            }
        }

        static bool PrintsAfterRows(Band band)
        {
            return band is GroupFooterBand || band is ReportFooterBand || band is PageFooterBand || band is BottomMarginBand;
        }

        public void SaveLayout(Stream stream)
        {
            // This stub writes an XML format of its own, which only FromStream below reads, and
            // not a layout file that XtraReports could open.
            new XElement("XtraReport", Attribute("Name", Name), Bands.Select(SaveControl)).Save(stream);
        }

        public static XtraReport FromStream(Stream stream, bool loadState)
        {
            // The loadState argument is ignored, and the stream must hold the stub's XML as
            // written by SaveLayout.
            var root = XElement.Load(stream);
            var report = new XtraReport { Name = (string)root.Attribute("Name") };
            report.Bands.AddRange(root.Elements().Select(LoadControl).Cast<Band>());
            return report;
        }

        static XElement SaveControl(XRControl control)
        {
            var group = control as GroupBand;
            var header = control as GroupHeaderBand;
            var label = control as XRLabel;
            return new XElement(control.GetType().Name,
                Attribute("Name", control.Name),
                new XAttribute("Visible", control.Visible),
                group == null ? null : new XAttribute("Level", group.Level),
                header == null ? null : new XAttribute("GroupFields", string.Join(",", header.GroupFields.Select(field => field.FieldName))),
                label == null ? null : Attribute("Expression", label.Expression),
                label == null ? null : Attribute("SummaryField", label.Summary.FieldName),
                control.Controls.Select(SaveControl));
        }

        static XRControl LoadControl(XElement element)
        {
            var type = typeof(XtraReport).Assembly.GetType(typeof(XRControl).Namespace + "." + element.Name.LocalName, true);
            var control = (XRControl)Activator.CreateInstance(type);
            control.Name = (string)element.Attribute("Name");
            control.Visible = (bool)element.Attribute("Visible");
            var group = control as GroupBand;
            if (group != null)
            {
                group.Level = (int)element.Attribute("Level");
            }
            var header = control as GroupHeaderBand;
            if (header != null)
            {
                header.GroupFields.AddRange(((string)element.Attribute("GroupFields"))
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(name => new GroupField(name)));
            }
            var label = control as XRLabel;
            if (label != null)
            {
                label.Expression = (string)element.Attribute("Expression");
                label.Summary.FieldName = (string)element.Attribute("SummaryField");
            }
            control.Controls.AddRange(element.Elements().Select(LoadControl));
            return control;
        }

        static XAttribute Attribute(string name, string value)
        {
            return value == null ? null : new XAttribute(name, value);
        }
    }

    public class Band : XRControl
    {
    }

    public abstract class GroupBand : Band
    {
        public int Level { get; set; }
    }

    public class TopMarginBand : Band
    {
    }

    public class ReportHeaderBand : Band
    {
    }

    public class PageHeaderBand : Band
    {
    }

    public class GroupHeaderBand : GroupBand
    {
        public GroupFieldCollection GroupFields { get; } = new GroupFieldCollection();
    }

    public class DetailBand : Band
    {
    }

    public class GroupFooterBand : GroupBand
    {
    }

    public class ReportFooterBand : Band
    {
    }

    public class PageFooterBand : Band
    {
    }

    public class BottomMarginBand : Band
    {
    }

    public class GroupField
    {
        public GroupField(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; set; }
    }

    public class XRLabel : XRControl
    {
        /// <summary>
        /// The label's expression, such as "[ReportItems].[xrLabel1].[Tag]" or "[amount]".
        /// </summary>
        public string Expression { get; set; }
        public XRSummary Summary { get; } = new XRSummary();
    }

    /// <summary>
    /// Sums the field FieldName over the rows printed; null when no field is set.
    /// </summary>
    public class XRSummary
    {
        decimal? sum;

        public string FieldName { get; set; }

        public object GetResult()
        {
            return sum;
        }

        internal void Reset()
        {
            sum = null;
        }

        internal void Add(DataRow row)
        {
            if (FieldName != null)
            {
                sum = (sum ?? 0m) + Convert.ToDecimal(row[FieldName]);
            }
        }
    }

    public class XRPivotGrid : XRControl
    {
        public object DataAdapter { get; set; }
        public string DataMember { get; set; }
        public string OLAPConnectionString { get; set; }
        public string OLAPDataProvider { get; set; }
    }

    public class XRSparkline : XRControl
    {
        public object DataAdapter { get; set; }
        public string DataMember { get; set; }
    }

    public class XRChart : XRControl
    {
        public object DataAdapter { get; set; }
        public string DataMember { get; set; }
    }

    public class XRSubreport : XRControl
    {
        public XtraReport ReportSource { get; set; }
    }
}

namespace DevExpress.XtraReports.Native
{
    public class GroupFieldCollection : List<DevExpress.XtraReports.UI.GroupField>
    {
    }
}

namespace DevExpress.XtraReports.Serialization
{
    /// <summary>
    /// The resources of a layout's Resource element: base64 text of a .resources stream.
    /// </summary>
    public class XRResourceManager : ResourceManager
    {
        readonly ResourceSet resourceSet;

        public XRResourceManager(string resources)
        {
            // The stub loads one resource set and returns it for every culture, without the
            // culture fallback that ResourceManager normally applies.
            resourceSet = new ResourceSet(new MemoryStream(Convert.FromBase64String(resources)));
        }

        public override ResourceSet GetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            return resourceSet;
        }
    }
}
