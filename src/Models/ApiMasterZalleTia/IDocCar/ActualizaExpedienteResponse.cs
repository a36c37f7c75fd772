/*
 * Response shapes for expediente updates: ResponseFromZalletiaS holds a list of per-item results,
 * each pairing dossierId and externalOrderId with an EstatusExpediente code and description.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia.IDocCar
{
    public class ActualizaExpedienteResponse
    {
        public string dossierId { get; set; }
        public string externalOrderId { get; set; }
        public EstatusExpediente estatus { get; set; }
    }

    public class EstatusExpediente
    {
        public int code { get; set; }
        public string description { get; set; }
    }

    public class ResponseFromZalletiaS
    {
        public List<ActualizaExpedienteResponse> data { get; set; }        
    }
}
