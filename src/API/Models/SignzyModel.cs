/*
 * Filing holds one filing entry as six unparsed strings: mode, filed, type, period, ack and
 * status.
 */
namespace EsalesServiceAPI.Model
{
    public class Filing
    {
        public string mode { get; set; }
        public string filed { get; set; }
        public string type { get; set; }
        public string period { get; set; }
        public string ack { get; set; }
        public string status { get; set; }
    }
}
