/*
 * Holds an untyped payload, a success flag and an error list that starts empty, not null.
 */
using System.Collections.Generic;

namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class ApiMasterBaseResponse
    {
        public object Data { get; set; }
        public bool Success { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
    }
}
