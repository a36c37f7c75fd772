/*
 * Row-shaped record for an expediente update: ids, lldMark, billing and delivery data as strings,
 * an integer status and retry count, a DateTime and a stored response string.
 */
using System;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia.IDocCar
{
    public class ActualizaExpediente
    {
        public int iae_Idactualizacionexpediente { get; set; }
        public int ppe_idprepedidosexternosenc { get; set; }
        public int iae_lldMark { get; set; }
        public string iae_billingNumber { get; set; }
        public string iae_billingDate { get; set; }
        public string iae_realDeliveryDateTime { get; set; }
        public string iae_DeliveryCity { get; set; }
        public string iae_RealDeliveryAddress { get; set; }
        public int iae_status { get; set; }
        public int iae_reintentos { get; set; }
        /// <summary>
        /// iae_fecha is a DateTime here, whereas ActualizaExpedienteRequest carries iae_fecha as a
        /// string.
        /// </summary>
        public DateTime iae_fecha { get; set; }
        public string iae_response { get; set; }
    }
}
