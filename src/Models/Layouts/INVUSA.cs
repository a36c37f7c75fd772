/*
 * Same fields as INVNUE, except that an int odometer takes the place of the newUsed string;
 * numeric fields default to zero and strings to null.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class INVUSA
    {
        public string? vin { get; set; }
        public string? inventoryNumber { get; set; }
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
        /// <summary>
        /// An int, so it cannot hold fractions or values above int.MaxValue; when not set it reads
        /// as 0.
        /// </summary>
        public int odometer { get; set; }
    }
}
