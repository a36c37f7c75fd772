/*
 * Wraps a named, dated list of dynamic rows; the constructor creates the list, so data starts
 * empty rather than null.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.Layouts
{
    public class VeltaviaLayout
    {
        public string? name { get; set; }
        public string? date { get; set; }
        public List<dynamic> data { get; set; }

        public VeltaviaLayout()
        {
            data = new();
        }
    }
}
