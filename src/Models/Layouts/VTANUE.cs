/*
 * A wide sale row on an invoice, joining the order, the vehicle, financing, delivery and warranty
 * dates, the client, the insurance fields and newUsed. The money fields are decimals: sale,
 * discount, tax, isan, taxAmount and totalSale on the sale side, salesCost, bonuses, costIncentive
 * and totalCost on the cost side, plus amountFinanced. year and termFinanced are ints, and all
 * dates and other fields are strings left null until set. The totals are stored fields, so nothing
 * here keeps totalSale or totalCost in step with their parts.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class VTANUE
    {
        public string dateInvoice { get; set; }
        public string invoice { get; set; }
        public string orderDate { get; set; }
        public string orderNumber { get; set; }
        public string vin { get; set; }
        public string inventoryNumber { get; set; }
        public string saleType { get; set; }
        public string channelOriginSale { get; set; }
        public string paymentType { get; set; }
        public decimal sale { get; set; }
        public decimal discount { get; set; }
        public decimal tax { get; set; }
        public decimal isan { get; set; }
        public decimal taxAmount { get; set; }
        public decimal totalSale { get; set; }
        public decimal salesCost { get; set; }
        public decimal bonuses { get; set; }
        public decimal costIncentive { get; set; }
        public decimal totalCost { get; set; }
        public int year { get; set; }
        public string brand { get; set; }
        public string model { get; set; }
        public string version { get; set; }
        public string @class { get; set; }
        public string catalog { get; set; }
        public string colorCode { get; set; }
        public string paintColor { get; set; }
        public string interiorColor { get; set; }
        /// <summary>
        /// A string here, while INVUSA and SERVTA keep odometer as an int, so values need parsing
        /// before they can be compared.
        /// </summary>
        public string sellingMileage { get; set; }
        public string enrollmentDate { get; set; }
        public string plates { get; set; }
        public string commercialAdvisorNumber { get; set; }
        public string commercialAdvisorName { get; set; }
        public string purchaseDate { get; set; }
        public string pledge { get; set; }
        public decimal amountFinanced { get; set; }
        public string financialEntity { get; set; }
        /// <summary>
        /// termFinanced is an int and amountFinanced a decimal, while expirationDateFinancing is a
        /// string; nothing here relates the three.
        /// </summary>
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
        public string insured { get; set; }
        public string insuranceType { get; set; }
        public string concessionairePolicySale { get; set; }
        public string insurance { get; set; }
        public string resumes { get; set; }
        public string resumesType { get; set; }
        /// <summary>
        /// Present here but absent from VTAUSA, which otherwise shares most of these fields.
        /// </summary>
        public string newUsed { get; set; }
    }
}
