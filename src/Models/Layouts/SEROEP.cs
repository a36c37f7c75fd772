/*
 * A row keyed by numberOt, holding the vehicle's vin and plates, opening and closing dates as
 * strings, and garage and order type. It also carries advisor and client contact fields, brand,
 * model and version, status and claim fields. Only sale and cost are decimal; every other field is
 * a string left null until set.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class SEROEP
    {
        public string numberOt { get; set; }
        public string vin { get; set; }
        public string openingDate { get; set; }
        public string closingDate { get; set; }
        public string garage { get; set; }
        public string orderType { get; set; }
        public decimal sale { get; set; }
        public decimal cost { get; set; }
        public string advisorNumber { get; set; }
        public string advisorName { get; set; }
        public string clientNumber { get; set; }
        public string clientName { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string zip { get; set; }
        public string taxRecord { get; set; }
        public string brand { get; set; }
        public string model { get; set; }
        public string version { get; set; }
        public string status { get; set; }
        public string claimType { get; set; }
        public string reasonClaim { get; set; }
        public string plates { get; set; }
    }
}
