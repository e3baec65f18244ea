/*
 * Feed entry row: IdItem is the local auto-increment key, while Id holds the feed's own identifier
 * used for lookups.
 */
using System;
using SQLite;

namespace EllaBex.Models
{
    public class Item
	{
        [PrimaryKey, AutoIncrement]
        public int IdItem { get; set; }
        public int Id { get; set; }
		public string Text { get; set; }
		public string Description { get; set; }
		public string Image { get; set; }
		public DateTime Date { get; set; }
		public string Link { get; set; }
	}
}
