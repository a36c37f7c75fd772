/*
 * A row tying a numberOt to its dates, garage, order and service type, status and one part, with
 * five decimal amounts and the string vehicle fields vin, model and version. deliverDate and
 * closingDate are strings, so an unset date is null and a set one is whatever text was assigned.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class REFOEP
    {
        public string numberOt { get; set; }
        public string deliverDate { get; set; }
        public string closingDate { get; set; }
        public string garage { get; set; }
        public string orderType { get; set; }
        public string serviceType { get; set; }
        public string reason { get; set; }
        public string status { get; set; }
        public string brand { get; set; }
        public string partNumber { get; set; }
        public string description { get; set; }
        public decimal quantity { get; set; }
        public decimal unitSale { get; set; }
        public decimal sale { get; set; }
        public decimal unitCost { get; set; }
        public decimal cost { get; set; }
        public string vin { get; set; }
        public string taxRecord { get; set; }
        public string model { get; set; }
        public string version { get; set; }
    }
}
