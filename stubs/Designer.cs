// Stand-in for the DevExpress report designer (see README.md): a design panel on a
// System.ComponentModel.Design.DesignSurface, the property list that XtraReport's
// FilterComponentProperties filters, and a field list read through a caching data-context service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using DevExpress.Data.Browsing.Design;
using DevExpress.XtraReports.Native.Data;
using DevExpress.XtraReports.UI;

namespace DevExpress.Data.Browsing.Design
{
    public interface IDataContextService
    {
        IList<string> GetFieldNames(object dataSource);
    }
}

namespace DevExpress.XtraReports.Native.Data
{
    /// <summary>
    /// Reads the column names of a DataTable and keeps them until it is disposed.
    /// </summary>
    public class DataContextServiceBase : IDataContextService, IDisposable
    {
        object source;
        IList<string> fieldNames;

        public IList<string> GetFieldNames(object dataSource)
        {
            if (fieldNames == null || source != dataSource)
            {
                var table = dataSource as DataTable;
                fieldNames = table == null
                    ? new string[0]
                    : table.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
                source = dataSource;
            }
            return fieldNames;
        }

        public void Dispose()
        {
            fieldNames = null;
        }
    }
}

namespace DevExpress.XtraReports.UserDesigner
{
    public delegate void FilterComponentPropertiesEventHandler(object sender, FilterComponentPropertiesEventArgs e);

    public class FilterComponentPropertiesEventArgs : EventArgs
    {
        public FilterComponentPropertiesEventArgs(IComponent component, IDictionary properties)
        {
            Component = component;
            Properties = properties;
        }

        public IComponent Component { get; private set; }

        /// <summary>
        /// Property name to PropertyDescriptor.
        /// </summary>
        public IDictionary Properties { get; private set; }
    }

    public enum DesignDockPanelType
    {
        FieldList
    }

    public class FieldListDockPanel
    {
        public IList<string> FieldNames { get; private set; } = new string[0];

        /// <summary>
        /// Shows the fields of the designed report's data source, as the host's data-context
        /// service gives them.
        /// </summary>
        public void UpdateDataSource(IDesignerHost designerHost)
        {
            var report = (XtraReport)designerHost.RootComponent;
            var service = (IDataContextService)designerHost.GetService(typeof(IDataContextService));
            FieldNames = service.GetFieldNames(report.DataSource);
        }
    }

    public class XRDesignDockManager
    {
        readonly FieldListDockPanel fieldList = new FieldListDockPanel();

        /// <summary>
        /// The stand-in has the field list only.
        /// </summary>
        public object this[DesignDockPanelType panelType]
        {
            get { return fieldList; }
        }
    }

    public class XRDesignPanel : IServiceProvider
    {
        DesignSurface surface;

        public void OpenReport(XtraReport report)
        {
            var services = new ServiceContainer();
            services.AddService(typeof(IDataContextService), new DataContextServiceBase());
            surface = new ReportDesignSurface(services);
            surface.ComponentContainer.Add(report);
        }

        public object GetService(Type serviceType)
        {
            return surface.GetService(serviceType);
        }

        /// <summary>
        /// The names of the properties that the property grid shows for a component, sorted:
        /// those that stay browsable after FilterComponentProperties.
        /// </summary>
        public List<string> GetBrowsableProperties(IComponent component)
        {
            var properties = new Hashtable();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(component))
            {
                properties[property.Name] = property;
            }
            XtraReport.OnFilterComponentProperties(new FilterComponentPropertiesEventArgs(component, properties));
            return properties.Values.Cast<PropertyDescriptor>().Where(property => property.IsBrowsable)
                .Select(property => property.Name).OrderBy(name => name).ToList();
        }
    }

    /// <summary>
    /// A design surface without a selection service: Mono's needs a display, and the panel selects
    /// nothing.
    /// </summary>
    class ReportDesignSurface : DesignSurface
    {
        public ReportDesignSurface(IServiceProvider parentProvider) : base(parentProvider)
        {
            ServiceContainer.RemoveService(typeof(ISelectionService));
        }
    }
}

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// Lets a report be the root component of the panel's design surface.
    /// </summary>
    class ReportRootDesigner : ComponentDesigner, IRootDesigner
    {
        public ViewTechnology[] SupportedTechnologies
        {
            get { return new ViewTechnology[0]; }
        }

        public object GetView(ViewTechnology technology)
        {
            return null;
        }
    }
}
