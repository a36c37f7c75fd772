// Stand-in for the BitacoraHelper library (the log-entry helper that the worker was built
// against), which no package registry serves. It holds only the enum members the worker uses.
namespace BitacoraHelper.Models
{
    public enum TipoProceso
    {
        VeltaviaWorkService
    }

    public enum FormatoRequest
    {
        Text,
        Json
    }

    public enum Situacion
    {
        Exito,
        Error
    }
}
