/*
 * Holds invoice and dossier identifiers as strings, with userCode optional.
 */
namespace WorkerServiceZalleTia.Models
{
    public class RemoveInvoiceResponse
    {
        public string invoiceId { get; set; }
        public string dossierId { get; set; }
        public string? userCode { get; set; }
    }
}
