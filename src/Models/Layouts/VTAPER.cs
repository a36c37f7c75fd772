/*
 * A row keyed by dateVp and folioVp for one part line, with branch, channel, seller and client
 * fields, a reason key and description, and contact fields. Only quantity, unitSale and sale are
 * decimal, and sale is stored rather than computed from the other two.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class VTAPER
    {
        public string dateVp { get; set; }
        public string folioVp { get; set; }
        public string branch { get; set; }
        public string channel { get; set; }
        public string sellerNumber { get; set; }
        public string sellerName { get; set; }
        public string clientNumber { get; set; }
        public string clientName { get; set; }
        public string brand { get; set; }
        public string partNumber { get; set; }
        public string description { get; set; }
        public decimal quantity { get; set; }
        public decimal unitSale { get; set; }
        public decimal sale { get; set; }
        public string keyReason { get; set; }
        public string descriptionReason { get; set; }
        public string phone { get; set; }
        public string cellPhone { get; set; }
        public string email { get; set; }
    }
}
