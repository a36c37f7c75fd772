/*
 * A flat row with nullable strings for text and dates, decimal purchaseCost and currentCost, and
 * an int year; the numeric fields read as zero when not set.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class INVNUE
    {
        public string? vin { get; set; }
        public string? inventoryNumber { get; set; }
        /// <summary>
        /// A decimal holds cost values exactly in base ten. An unset value reads as 0, which cannot
        /// be told apart from a real zero.
        /// </summary>
        public decimal purchaseCost { get; set; }
        public decimal currentCost { get; set; }
        public int year { get; set; }
        public string? brand { get; set; }
        public string? model { get; set; }
        public string? version { get; set; }
        public string? paintColor { get; set; }
        public string? inside { get; set; }
        public string? status { get; set; }
        public string? purchaseType { get; set; }
        public string? purchaseDate { get; set; }
        public string? plates { get; set; }
        public string? dischargeDate { get; set; }
        public string? newUsed { get; set; }
    }
}
