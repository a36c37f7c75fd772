/*
 * Three string fields, two identifiers and a name, each starting null.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class CaracteristicaSincronizacionData
    {
        public string IdECommerce { get; set; }
        public string Id { get; set; }
        public string Nombre { get; set; }
    }
}
