/*
 * Adds numberOt, orderType and garage strings to all REFMOS fields.
 */
namespace WorkerServiceZalleTia.Models.Layouts
{
    public class REFSER : REFMOS
    {
        public string numberOt { get; set; }
        public string orderType { get; set; }
        public string garage { get; set; }
    }
}
