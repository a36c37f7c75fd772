/*
 * Adds only a newUsed string to everything inherited from PEDUSA.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class PEDNUE_PEDIDO : PEDUSA
    {
        public string newUsed { get; set; }
    }
}
