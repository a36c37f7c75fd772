/*
 * Defines a record of six nullable string fields and a wrapper that pairs a list of those records
 * with a numeric code and a description.
 */
using System.Collections.Generic;
namespace WorkerServiceZalleTia.Models
{
    public class CancelacionAnticiposRequest
    {
        public string? chargeId { get; set; }
        public string? userCode { get; set; }
        /// <summary>
        /// chargeDate and chargeAmount are strings, so no date or number parsing happens in this
        /// type.
        /// </summary>
        public string? chargeDate { get; set; }
        public string? chargeAmount { get; set; }
        public string? description { get; set; }
        public string? content { get; set; }
    }

    public class ResponseController
    {
        public List<CancelacionAnticiposRequest> resultado { get; set; }
        public int code { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Sets every member so a new instance serializes with an empty list, code 0 and an empty
        /// description instead of nulls.
        /// </summary>
        public ResponseController()
        {
            resultado = new List<CancelacionAnticiposRequest>();
            code = 0;
            description = string.Empty;
        }
    }
}
