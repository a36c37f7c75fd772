/*
 * A row for one part on a document, with order and dispatch dates and times in separate string
 * fields, technician and dispatcher numbers and names, and the vehicle's vin and plates. Only
 * orderedQuantity and amountDispatched are decimal, and nothing here checks that the dispatched
 * amount stays within the ordered one.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class REFPED
    {
        public string orderDate { get; set; }
        public string orderTime { get; set; }
        public string dispatchDate { get; set; }
        public string dispatchHour { get; set; }
        public string documentNumber { get; set; }
        public string documentType { get; set; }
        public string reasonAdmission { get; set; }
        public string orderType { get; set; }
        public string garage { get; set; }
        public string numberOt { get; set; }
        public string brand { get; set; }
        public string partNumber { get; set; }
        public string description { get; set; }
        public decimal orderedQuantity { get; set; }
        public decimal amountDispatched { get; set; }
        public string vin { get; set; }
        public string plates { get; set; }
        public string technicianNumber { get; set; }
        public string technicianName { get; set; }
        public string dispatcherNumber { get; set; }
        public string dispatcherName { get; set; }
        public string branch { get; set; }
        public string serialSpare { get; set; }
    }
}
