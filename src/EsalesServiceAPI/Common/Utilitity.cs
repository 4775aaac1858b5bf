/*
 * Builds the status, data and message envelope for API responses.
 */
namespace EsalesServiceAPI.Common
{
    public class Utilitity
    {
        public object setReponse(string status, object data, string message)
        {
            return new { status, data, message };
        }
    }
}
