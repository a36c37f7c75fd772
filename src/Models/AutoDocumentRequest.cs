/*
 * Plain request data holder with settable properties and no behavior; userCode alone is declared
 * nullable.
 */
namespace WorkerServiceZalleTia.Models
{
    public class AutoDocumentRequest
    {
        public int documentId { get; set; }
        public string? userCode { get; set; }
        public string chargeId { get; set; }
        public string documento { get; set; }
        public string documentoName { get; set; }
        /// <summary>
        /// Leaves every string null and documentId at zero.
        /// </summary>
        public AutoDocumentRequest()
        {
        }
    }
}
