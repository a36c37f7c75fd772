/*
 * Flat result holder with a numeric code, a description, a charge id and a status string.
 */
namespace WorkerServiceZalleTia.Models
{
    public class CancelacionAnticiposResponse
    {
        public int code { get; set; }
        public string description { get; set; }
        public string chargeId { get; set; }
        public string estatus { get; set; }
    }
}
