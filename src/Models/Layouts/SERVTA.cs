/*
 * A wide row for one operation on an invoice, carrying dates, order keys, a set of decimal sale,
 * discount and cost amounts, advisor and client contact fields, and vehicle data. The amounts are
 * grouped by suffix into Mo, Materials, Parts and Tot, plus a single totalSale. Nothing here
 * computes the Tot fields or totalSale from the others, so they hold whatever is assigned. Up to
 * three phones, cell phones and emails sit in numbered string fields rather than in a list.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class SERVTA
    {
        public string dateInvoice { get; set; }
        public string openingDate { get; set; }
        public string deliverDate { get; set; }
        public string closingDate { get; set; }
        public string invoice { get; set; }
        public string garage { get; set; }
        public string orderType { get; set; }
        public string paymentType { get; set; }
        public string numberOt { get; set; }
        public string codeOperation { get; set; }
        public string description { get; set; }
        public decimal saleMo { get; set; }
        public decimal discountMo { get; set; }
        public decimal costMo { get; set; }
        /// <summary>
        /// The Materials group has sale and cost fields but no discount, unlike the Mo, Parts and
        /// Tot groups.
        /// </summary>
        public decimal saleMaterials { get; set; }
        public decimal costMaterials { get; set; }
        public decimal salesTot { get; set; }
        public decimal discounTot { get; set; }
        public decimal costTot { get; set; }
        public decimal saleParts { get; set; }
        public decimal discountParts { get; set; }
        public decimal costParts { get; set; }
        public decimal totalSale { get; set; }
        public string advisorNumber { get; set; }
        public string advisorName { get; set; }
        public string taxRecord { get; set; }
        public string clientNumber { get; set; }
        public string clientName { get; set; }
        public string address { get; set; }
        public string phone1 { get; set; }
        public string zip { get; set; }
        public string email1 { get; set; }
        /// <summary>
        /// odometer and year are ints that read as 0 when not set; every date and the remaining
        /// fields are strings.
        /// </summary>
        public int odometer { get; set; }
        public string vin { get; set; }
        public int year { get; set; }
        public string brand { get; set; }
        public string model { get; set; }
        public string paintColor { get; set; }
        public string inside { get; set; }
        public string serviceType { get; set; }
        public string driverName { get; set; }
        public string secondaryName { get; set; }
        public string cellPhone1 { get; set; }
        public string phone2 { get; set; }
        public string cellPhone2 { get; set; }
        public string phone3 { get; set; }
        public string cellPhone3 { get; set; }
        public string email2 { get; set; }
        public string email3 { get; set; }
        public string allowsContact { get; set; }
        public string reasonContact { get; set; }
        public string plates { get; set; }

    }
}
