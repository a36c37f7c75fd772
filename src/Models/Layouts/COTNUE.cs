/*
 * Extends COTUSA with one extra nullable string field and inherits every other column unchanged.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class COTNUE : COTUSA
    {
        public string? newUsed { get; set; } // NUEVOUSADO
    }
}
