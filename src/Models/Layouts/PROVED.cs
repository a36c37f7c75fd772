/*
 * A supplier invoice row with string identifiers and dates, a total balance, a currentBalance and
 * five more decimal columns named balance30 through balanceMore120.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class PROVED
    {
        public string supplierNumber { get; set; }
        public string supplierName { get; set; }
        public string supplierType { get; set; }
        public string invoice { get; set; }
        public string dateInvoice { get; set; }
        public string dueDate { get; set; }
        public decimal balance { get; set; }
        public decimal currentBalance { get; set; }
        /// <summary>
        /// These columns are independent fields; nothing here checks that they add up to balance.
        /// </summary>
        public decimal balance30 { get; set; }
        public decimal balance60 { get; set; }
        public decimal balance90 { get; set; }
        public decimal balance120 { get; set; }
        public decimal balanceMore120 { get; set; }
    }
}
