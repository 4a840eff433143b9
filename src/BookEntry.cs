/*
 * Holds one ledger row: date, type, item, amount and note, with the row Id from the database.
 */
using System;

namespace VelviVex
{
    public class BookEntry
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public string Type { get; set; } = "";
        public string Item { get; set; } = "";
        public decimal Amount { get; set; }
        public string Note { get; set; } = "";
    }

}
