/*
 * Holder pairing a filter expression with the ID and caption of the table it belongs to.
 */
namespace WELVOLIA.ReportUtils.DataStructures
{
	public class ReportFilterRow
	{
		public int ID { get; set; } 
	    public int TableID { get; set; } 
	    public string TableCaption { get; set; } 
	    public string Filter { get; set; } 
		
		public ReportFilterRow( int id,  int tableID,  string tableCaption,  string filter) 
		{
			ID = id;
		    TableID = tableID;
		    TableCaption = tableCaption;
		    Filter = filter;
		}
	}
}
