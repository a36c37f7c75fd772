/*
 * Data shape for a per-item sync confirmation: a string Id, an integer IdECommerce, a success
 * flag, an action type and a message.
 */
namespace WorkerServiceZalleTia.Models.ApiEcommerce
{
    public class ConfirmaSincronizacionResponse
    {
        public string Id { get; set; }
        public int IdECommerce { get; set; }
        public bool Sincronizado { get; set; }
        public string TipoAccion { get; set; }
        public string Mensaje { get; set; }
    }
}
