/*
 * A row of string part, warehouse and classification fields with decimal existence, unitCost, cost
 * and price; lastPurchase, lastSale and dischargeDate are strings, so no date format is enforced.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class REFINV
    {
        public string partNumber { get; set; }
        public string description { get; set; }
        public string partType { get; set; }
        public string warehouse { get; set; }
        public decimal existence { get; set; }
        public decimal unitCost { get; set; }
        public decimal cost { get; set; }
        public decimal price { get; set; }
        public string lastPurchase { get; set; }
        public string lastSale { get; set; }
        public string dischargeDate { get; set; }
        public string classification { get; set; }
        public string brand { get; set; }
    }
}
