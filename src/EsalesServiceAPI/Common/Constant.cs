/*
 * Status words, a data-retrieval error message and an empty anonymous object, for building API
 * responses.
 */
namespace EsalesServiceAPI.Common
{
    public class Constant
    {
        public const string API_Success = "Success";
        public const string API_Error = "Error";
        public const string API_RetrievingDataError = "Something went wrong while retrieving the data";
        public static readonly object emptyRes = new { };
    }
}
