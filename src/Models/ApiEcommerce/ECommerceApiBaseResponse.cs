/*
 * Generic response envelope with a completion flag, a message, an error list and an untyped Object
 * payload that callers must cast or re-deserialize.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiEcommerce
{
    public class ECommerceApiBaseResponse
    {
        public bool Finalizado { get; set; }
        public string Mensaje { get; set; }
        public List<string> Errores { get; set; }
        public object Object { get; set; }
    }
}
