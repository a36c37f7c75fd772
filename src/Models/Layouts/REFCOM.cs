/*
 * A row of string invoice, supplier and part fields with three decimals, quantity, unitCost and
 * cost; cost is stored, not derived from the other two.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class REFCOM
    {
        public string invoice { get; set; }
        public string dateInvoice { get; set; }
        public string supplierType { get; set; }
        public string supplierNumber { get; set; }
        public string supplierName { get; set; }
        public string purchaseType { get; set; }
        public string partNumber { get; set; }
        public string description { get; set; }
        public decimal quantity { get; set; }
        public decimal unitCost { get; set; }
        public decimal cost { get; set; }
    }
}
