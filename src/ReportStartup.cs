/*
 * Hides selected data-binding and data-source properties from the report designer's property grid.
 * HideUnwantedDesignerProperties subscribes a static handler to the global
 * XtraReport.FilterComponentProperties event, and the handler picks property names by component
 * type and passes each to HideProperty.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WELVOLIA.ReportUtils
{
    public static class ReportStartup
    {
        /// <summary>
        /// Meant to run once before designers open; each call adds another subscription, so the
        /// handler would then run more than once per component.
        /// </summary>
        public static void HideUnwantedDesignerProperties()
        {
            XtraReport.FilterComponentProperties += XtraReport_FilterComponentProperties;
        }

        private static void XtraReport_FilterComponentProperties(object sender,
            DevExpress.XtraReports.UserDesigner.
            FilterComponentPropertiesEventArgs e)
        {
            // Only the first matching type branch applies; components of other types keep all
            // their properties.
            if (e.Component is XtraReport)
            {
                HideProperty("DataAdapter", e);
                HideProperty("DataMember", e);
                HideProperty("XmlDataPath", e);
            }
            else if (e.Component is XRPivotGrid)
            {
                HideProperty("DataAdapter", e);
                HideProperty("DataMember", e);
                HideProperty("OLAPConnectionString", e);
                HideProperty("OLAPDataProvider", e);
            }
            else if (e.Component is XRSparkline)
            {
                HideProperty("DataAdapter", e);
                HideProperty("DataMember", e);
            }
            else if (e.Component is XRChart)
            {
                HideProperty("DataAdapter", e);
                HideProperty("DataMember", e);
            }
            else if (e.Component is XRSubreport)
            {
                HideProperty("ReportSource", e);
            }
        }

        static void HideProperty(string propertyName,
            DevExpress.XtraReports.UserDesigner.
            FilterComponentPropertiesEventArgs filterComponentProperties)
        {
            // An existing descriptor is replaced by a copy marked Browsable(false), so it vanishes
            // from the grid but stays in the collection; a name with no descriptor is removed
            // instead.
            PropertyDescriptor prop = filterComponentProperties.Properties[propertyName] as
                                      PropertyDescriptor;
            if (prop != null)
            {
                filterComponentProperties.Properties[propertyName] = TypeDescriptor.CreateProperty(
                    prop.ComponentType, prop, new Attribute[] { BrowsableAttribute.No });
            }
            else
            {
                filterComponentProperties.Properties.Remove(propertyName);
            }
        }
    }
}
