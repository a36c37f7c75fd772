/*
 * Token reply shape whose snake_case property names are those of an OAuth 2.0 token response;
 * expires_in is an int.
 */
namespace WorkerServiceZalleTia.Models.ApiMasterZalleTia
{
    public class ServiceAPIMasterZalleTiaTokenResponse
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string token_type { get; set; }
        public string scope { get; set; }
    }
}
