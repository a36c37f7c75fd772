/*
 * Request data holder in which documentId alone is nullable; content is a plain string with no
 * encoding applied in this type.
 */
namespace WorkerServiceZalleTia.Models
{
    public class DocumentosGenericosRequest
    {
        public string? documentId { get; set; }
        public string dossierId { get; set; }
        public string userCode { get; set; }
        public string documentType { get; set; }
        public string content { get; set; }
        public DocumentosGenericosRequest()
        {
        }
    }
}
