/*
 * A wide sale row on an invoice, close to VTANUE but with purchaseCost and costAdequacy on the
 * cost side and a string odometer in place of sellingMileage. Decimals cover sale, discount, tax,
 * totalSale, purchaseCost, costAdequacy, totalCost and amountFinanced. year and termFinanced are
 * ints, and every other field, dates included, is a string left null until set. It has no isan,
 * taxAmount, pledge or newUsed fields.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class VTAUSA
    {
        public string dateInvoice { get; set; }
        public string invoice { get; set; }
        public string orderDate { get; set; }
        public string orderNumber { get; set; }
        public string vin { get; set; }
        public string inventoryNumber { get; set; }
        public string saleType { get; set; }
        public string paymentType { get; set; }
        public decimal sale { get; set; }
        public decimal discount { get; set; }
        public decimal tax { get; set; }
        public decimal totalSale { get; set; }
        public decimal purchaseCost { get; set; }
        public decimal costAdequacy { get; set; }
        /// <summary>
        /// Stored, so nothing here makes it equal purchaseCost plus costAdequacy.
        /// </summary>
        public decimal totalCost { get; set; }
        public int year { get; set; }
        public string brand { get; set; }
        public string model { get; set; }
        public string version { get; set; }
        /// <summary>
        /// The @ prefix lets the keyword class be used as the property name.
        /// </summary>
        public string @class { get; set; }
        public string catalog { get; set; }
        public string colorCode { get; set; }
        public string paintColor { get; set; }
        public string interiorColor { get; set; }
        /// <summary>
        /// A string here, unlike the int odometer in INVUSA and SERVTA, so it must be parsed before
        /// it can be compared with them.
        /// </summary>
        public string odometer { get; set; }
        public string enrollmentDate { get; set; }
        public string plates { get; set; }
        public string commercialAdvisorNumber { get; set; }
        public string commercialAdvisorName { get; set; }
        public string purchaseDate { get; set; }
        public decimal amountFinanced { get; set; }
        public string financialEntity { get; set; }
        public int termFinanced { get; set; }
        public string expirationDateFinancing { get; set; }
        public string deliverDate { get; set; }
        public string warrantyActivationDate { get; set; }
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
        public string zip { get; set; }
        public string email { get; set; }
        public string allowsContact { get; set; }
        public string reasonContact { get; set; }
        /// <summary>
        /// Unlike VTANUE, there is no insuranceType field next to insured.
        /// </summary>
        public string insured { get; set; }
        public string concessionairePolicySale { get; set; }
        public string insurance { get; set; }
        public string resumes { get; set; }
        public string resumesType { get; set; }
    }
}
