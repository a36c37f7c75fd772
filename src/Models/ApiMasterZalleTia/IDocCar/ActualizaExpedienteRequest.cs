/*
 * Request shapes for sending expediente updates. requestZalletiaS wraps a code, a description and
 * a list of ActualizaExpedienteRequest items, and each item nests its delivery fields in a
 * Delivery object; responseWorker holds only a code and a description.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia.IDocCar
{
    public class ActualizaExpedienteRequest
    {
        public int ppe_idprepedidosexternosenc { get; set; }
        /// <summary>
        /// Every date in this request is a string, so any formatting has to happen before
        /// assignment.
        /// </summary>
        public string iae_fecha { get; set; }
        public string usercode { get; set; }
        public string dossierId { get; set; }
        public int lldMark { get; set; }
        public string externalOrderId { get; set; }
        public string OrderDate { get; set; }
        public string billingNumber { get; set; }
        public string billingDate { get; set; }       
        /// <summary>
        /// Delivery is a nested object rather than flat fields, so it stays null unless assigned.
        /// </summary>
        public Delivery delivery { get; set; }
    }
    public class Delivery
    {
        public string realDeliveryDateTime { get; set; }
        public string DeliveryCity { get; set; }
        public string RealDeliveryAddress { get; set; }
    }

    public class requestZalletiaS
    {
        public int code { get; set; }
        public string description { get; set; }
        public List<ActualizaExpedienteRequest> data { get; set; }
    }

    public class responseWorker
    {
        public int code { get; set; }
        public string description { get; set; }
    }
}
