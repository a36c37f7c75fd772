/*
 * A flat order row combining order amounts, vehicle data, advisor and client fields, and a branch.
 * The amounts are decimals, orderDays and year are ints, and every other field, dates included, is
 * a string left null until set. PEDNUE_PEDIDO inherits all of it, so a change here changes both
 * classes.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class PEDUSA
    {
        public string orderDate { get; set; }
        public string orderNumber { get; set; }
        public string orderType { get; set; }
        public string status { get; set; }
        public decimal sale { get; set; }
        public int orderDays { get; set; }
        public decimal tax { get; set; }
        /// <summary>
        /// Stored rather than computed from sale and tax, so nothing here keeps the three values
        /// consistent.
        /// </summary>
        public decimal totalSale { get; set; }
        public decimal amountPaid { get; set; }
        public string vin { get; set; }
        public int year { get; set; }
        public string brand { get; set; }
        public string model { get; set; }
        public string version { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword class serve as the property name; the member is still
        /// named class.
        /// </summary>
        public string @class { get; set; }
        public string catalog { get; set; }
        public string paintColor { get; set; }
        public string colorCode { get; set; }
        public string commercialAdvisorNumber { get; set; }
        public string commercialAdvisorName { get; set; }
        public string taxRecord { get; set; }
        public string clientNumber { get; set; }
        public string personType { get; set; }
        public string socialReason { get; set; }
        public string clientFirstName { get; set; }
        public string clientMiddleName { get; set; }
        public string clientFirstLastName { get; set; }
        public string clientSecondLastName { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string cellPhone { get; set; }
        public string email { get; set; }
        public string allowsContact { get; set; }
        public string reasonContact { get; set; }
        public string branch { get; set; }
    }
}
