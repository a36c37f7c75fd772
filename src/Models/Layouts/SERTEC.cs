/*
 * A row of fourteen strings per operation on an invoice, linking numberOt and codeOperation with
 * mechanicalNumber and mechanicalName.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class SERTEC
    {
        public string dateInvoice { get; set; }
        public string invoice { get; set; }
        public string numberOt { get; set; }
        public string codeOperation { get; set; }
        public string garage { get; set; }
        public string orderType { get; set; }
        /// <summary>
        /// The hour and priceHrMo fields are strings, not numbers, so any arithmetic on them needs
        /// parsing first.
        /// </summary>
        public string hoursPaid { get; set; }
        public string hoursBilled { get; set; }
        public string actualHours { get; set; }
        public string mechanicalNumber { get; set; }
        public string mechanicalName { get; set; }
        public string brand { get; set; }
        public string priceHrMo { get; set; }
        public string operationDescription { get; set; }
    }
}
