/*
 * Bankrequest pairs an account number with an IFSC string; Bank holds a validity flag, name,
 * status and nested Ifsc object.
 */
using Newtonsoft.Json;

namespace EsalesServiceAPI.Model
{
    public class Bank
    {
        public bool valid { get; set; }
        public string? name { get; set; }
        public Ifsc? ifsc { get; set; }
        public string? status { get; set; }
    }
    public class Bankrequest
    {
        public string accno { get; set; }
        public string ifsc { get; set; }
    }
    public class Ifsc
    {
    }
}
