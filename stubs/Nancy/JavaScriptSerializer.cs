// Stand-in for Nancy's JavaScriptSerializer (the Nancy package is not served here):
// only the member that DocumentVerify calls, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Nancy.Json
{
    public class JavaScriptSerializer
    {
        public T Deserialize<T>(string input)
        {
            return JsonConvert.DeserializeObject<T>(input)!;
        }
    }
}
