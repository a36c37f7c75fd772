/*
 * Two token fetchers with identical parameters, whose names match the OAuth 2.0 token request
 * fields; each yields the token as a string.
 */
using System.Threading.Tasks;

namespace WorkerServiceZalleTia.Interfaces
{
    public interface IGenerateTokenService
    {
        Task<string> GetTokenServiceApiMaster(string url, string grant_type, string scope, string client_id, string client_secret);
        Task<string> GetTokenZalleTiaSuite(string url, string grant_type, string scope, string client_id, string client_secret);

    }
}
