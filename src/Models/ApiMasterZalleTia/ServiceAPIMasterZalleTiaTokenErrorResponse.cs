/*
 * Token error shape holding a single error string.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
        public class ServiceAPIMasterZalleTiaTokenErrorResponse
        {
            public string error { get; set; }            
        }
}
