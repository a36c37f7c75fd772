/*
 * Unit-of-measure sync record in which Id and IdECommerce are both strings, unlike the int
 * IdECommerce of ConfirmaSincronizacionResponse.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class UnidadMedidaSincronizacionData
    {
        public string IdECommerce { get; set; }
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
