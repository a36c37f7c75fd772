/*
 * Two-value action kind: by default numbering, NUEVO is 0 and MODIFICACIO is 1.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public enum ESincronizacionTipoAccion
    {
        NUEVO,
        MODIFICACIO
    }
}
