/*
 * One row describing a report band, as filled by ReportUtils.GetRepBandInfo: its index in the
 * report's Bands, type name, group-by fields, sort position, group level and visibility.
 */
namespace WELVOLIA.ReportUtils.DataStructures
{
    public class ReportBandsInfo
    {
        public int ro_id { get; set; }
        public string ro_band_name { get; set; }
        public string ro_group_by { get; set; }
        public int ro_sort_order { get; set; }
        /// <summary>
        /// Null for bands that are neither group headers nor group footers.
        /// </summary>
        public int? ro_group_level { get; set; }
        public bool ro_band_default_visible { get; set; }

        public ReportBandsInfo() { }

        public ReportBandsInfo(int ro_id, string ro_band_name, string ro_group_by, int ro_sort_order, int? ro_group_level, bool ro_band_default_visible)
        {
            this.ro_id = ro_id;
            this.ro_band_name = ro_band_name;
            this.ro_group_by = ro_group_by;
            this.ro_sort_order = ro_sort_order;
            this.ro_group_level = ro_group_level;
            this.ro_band_default_visible = ro_band_default_visible;
        }
    }
}
