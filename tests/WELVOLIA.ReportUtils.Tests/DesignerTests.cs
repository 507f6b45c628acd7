/*
 * Checks three designer helpers against a live XRDesignPanel.
 * ReportStartup.HideUnwantedDesignerProperties must remove data-binding properties from what the
 * panel lists for reports, subreports, pivot grids, charts and sparklines, and must cope with a
 * component that lacks one of them. ReportUtils.RefreshDesignerDS must make the field list show a
 * column added to the bound table. The hiding call takes no target and is seen on panels built
 * afterwards, so each test that relies on it makes the call itself.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.UserDesigner;
using Xunit;

namespace WELVOLIA.ReportUtils.Tests
{
    public class DesignerTests
    {
        [Fact]
        public void HideUnwantedDesignerProperties_HidesTheDataPropertiesInTheDesigner()
        {
            ReportStartup.HideUnwantedDesignerProperties();
            var panel = new XRDesignPanel();

            var reportProperties = panel.GetBrowsableProperties(new XtraReport());
            // The hiding is selective: DataSource stays in the list while the adapter, member and
            // XML path bindings go.
            Assert.Empty(reportProperties.Intersect(new[] { "DataAdapter", "DataMember", "XmlDataPath" }));
            Assert.Contains("DataSource", reportProperties);
            Assert.DoesNotContain("ReportSource", panel.GetBrowsableProperties(new XRSubreport()));
            Assert.Empty(panel.GetBrowsableProperties(new XRPivotGrid())
                .Intersect(new[] { "DataAdapter", "DataMember", "OLAPConnectionString", "OLAPDataProvider" }));
            // Charts and sparklines lose only the adapter and member bindings. Checking for Tag
            // shows their list still holds ordinary properties.
            foreach (var control in new XRControl[] { new XRChart(), new XRSparkline() })
            {
                var properties = panel.GetBrowsableProperties(control);
                Assert.Empty(properties.Intersect(new[] { "DataAdapter", "DataMember" }));
                Assert.Contains("Tag", properties);
            }
        }

        /// <summary>
        /// Describes one component without one of its properties, as a designer may list it.
        /// </summary>
        class WithoutProperty : TypeDescriptionProvider
        {
            /// <summary>
            /// Name of the one property to leave out of the component's description.
            /// </summary>
            readonly string name;

            /// <summary>
            /// Wraps the provider the component already has, so every other property keeps its
            /// normal description.
            /// </summary>
            public WithoutProperty(object component, string name) : base(TypeDescriptor.GetProvider(component))
            {
                this.name = name;
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                // Each descriptor request gets a filtering wrapper around the descriptor the
                // wrapped provider returns.
                return new Descriptor(base.GetTypeDescriptor(objectType, instance), name);
            }

            class Descriptor : CustomTypeDescriptor
            {
                readonly string name;

                public Descriptor(ICustomTypeDescriptor parent, string name) : base(parent)
                {
                    this.name = name;
                }

                /// <summary>
                /// Routes the parameterless overload through the filtered one, so callers of either
                /// overload see the property missing.
                /// </summary>
                public override PropertyDescriptorCollection GetProperties()
                {
                    return GetProperties(null);
                }

                public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
                {
                    // Filters by exact, case-sensitive name. A name that matches nothing leaves
                    // the list unchanged.
                    return new PropertyDescriptorCollection(base.GetProperties(attributes).Cast<PropertyDescriptor>()
                        .Where(property => property.Name != name).ToArray());
                }
            }
        }

        [Fact]
        public void HideUnwantedDesignerProperties_SkipsAPropertyThatIsNotListed()
        {
            ReportStartup.HideUnwantedDesignerProperties();
            var report = new XtraReport();
            // Registers the provider for this report instance only. The hiding must then pass over
            // a listed property that the report no longer describes, rather than failing.
            TypeDescriptor.AddProvider(new WithoutProperty(report, "XmlDataPath"), report);

            var properties = new XRDesignPanel().GetBrowsableProperties(report);

            Assert.Empty(properties.Intersect(new[] { "DataAdapter", "DataMember", "XmlDataPath" }));
            Assert.Contains("DataSource", properties);
        }

        [Fact]
        public void RefreshDesignerDS_ShowsAColumnAddedToTheDataSource()
        {
            var table = new DataTable();
            table.Columns.Add("Region");
            var panel = new XRDesignPanel();
            panel.OpenReport(new XtraReport { DataSource = table });
            var dockManager = new XRDesignDockManager();
            var fieldList = (FieldListDockPanel)dockManager[DesignDockPanelType.FieldList];
            // The first refresh lists the single Region column.
            ReportUtils.RefreshDesignerDS(panel, dockManager);
            Assert.Equal(new[] { "Region" }, fieldList.FieldNames);

            table.Columns.Add("City");
            // Updating the field list directly after City is added still shows only Region. Only
            // the second RefreshDesignerDS call brings the new column in.
            fieldList.UpdateDataSource((IDesignerHost)panel.GetService(typeof(IDesignerHost)));
            Assert.Equal(new[] { "Region" }, fieldList.FieldNames);

            ReportUtils.RefreshDesignerDS(panel, dockManager);
            Assert.Equal(new[] { "Region", "City" }, fieldList.FieldNames);
        }
    }
}
