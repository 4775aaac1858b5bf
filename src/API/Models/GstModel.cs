/*
 * Data shapes for GST registration results: GSTDetails nests lists of Filing and Address entries
 * beside string registration fields, GSTOCRRes is a flat record with a single address string, a
 * provisional flag and an integer code, and GSTnPAN groups GST and PAN identifiers with image
 * identifiers. Dates such as registered, updated and expiry stay strings, so no format is checked
 * when they are set.
 */
using Newtonsoft.Json;

namespace EsalesServiceAPI.Model
{
    public class GSTDetails
    {
        public bool valid { get; set; }
        public bool active { get; set; }
        public string? legalName { get; set; }
        public string? tradeName { get; set; }
        public string? constitution { get; set; }
        /// <summary>
        /// Non-nullable list with no initializer: it is null on a new instance until assigned, so
        /// check before iterating; addresses and filings behave the same way.
        /// </summary>
        public List<string> nature { get; set; }
        public string? type { get; set; }
        public string? registered { get; set; }
        public string? updated { get; set; }
        public string? expiry { get; set; }
        public string? state { get; set; }
        public string? stateCode { get; set; }
        public string? center { get; set; }
        public string? centerCode { get; set; }
        public string pan { get; set; }
        /// <summary>
        /// Address has no members, so each entry carries no data.
        /// </summary>
        public List<Address> addresses { get; set; }
        public List<Filing> filings { get; set; }
        public string gstin { get; set; }

    }



    public class GSTOCRRes
    {
        /// <summary>
        /// Every JsonProperty here repeats the property's own name, fixing the JSON key so a C#
        /// rename does not change it.
        /// </summary>
        [JsonProperty("valid")]
        public bool valid { get; set; }
        [JsonProperty("message")]
        public string message { get; set; }
        [JsonProperty("gstin")]
        public string gstin { get; set; }
        [JsonProperty("legalName")]
        public string legalName { get; set; }
        [JsonProperty("tradeName")]
        public string tradeName { get; set; }
        [JsonProperty("constitution")]
        public string constitution { get; set; }
        [JsonProperty("address")]
        public string address { get; set; }
        [JsonProperty("type")]
        public string type { get; set; }
        [JsonProperty("registered")]
        public string registered { get; set; }
        [JsonProperty("expiry")]
        public string expiry { get; set; }
        [JsonProperty("issued")]
        public string issued { get; set; }
        [JsonProperty("approvingAuthority")]
        public string approvingAuthority { get; set; }
        [JsonProperty("jurisdiction")]
        public string jurisdiction { get; set; }
        [JsonProperty("provisional")]
        public bool provisional { get; set; }
        [JsonProperty("pan")]
        public string pan { get; set; }
        [JsonProperty("tin")]
        public string tin { get; set; }
        [JsonProperty("slr")]
        public string slr { get; set; }
        [JsonProperty("code")]
        public int code { get; set; }

    }
    public class GSTnPAN
    {
        public string gst_img_id { get; set; }
        public string pan_img_id { get; set; }
        public string gst_id { get; set; }
        public string pan_id { get; set; }
    }
    public class Address
    {
    }
}
