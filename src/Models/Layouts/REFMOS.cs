/*
 * A sale line with string invoice, part, seller and client fields and six decimal amounts. Dates
 * are strings. sale, cost and discount are stored as given rather than derived from quantity and
 * the unit values. REFSER derives from this class, so every field here also appears there.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class REFMOS
    {
        public string dateInvoice { get; set; }
        public string invoice { get; set; }
        public string paymentType { get; set; }
        public string saleType { get; set; }
        public string partType { get; set; }
        public string brand { get; set; }
        public string partNumber { get; set; }
        public string description { get; set; }
        public decimal quantity { get; set; }
        public decimal unitSale { get; set; }
        public decimal sale { get; set; }
        public decimal unitCost { get; set; }
        public decimal cost { get; set; }
        public decimal discount { get; set; }
        public string sellerNumber { get; set; }
        public string sellerName { get; set; }
        public string taxRecord { get; set; }
        public string clientNumber { get; set; }
        public string clientName { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string zip { get; set; }
        public string email { get; set; }
        public string allowsContact { get; set; }
        public string reasonContact { get; set; }
    }
}
