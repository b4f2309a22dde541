/*
 * Plain description of an outgoing HTTP call: its url, headers, body and a flag for POST.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public class RemoteRequestModel
    {
        public string Url { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public string Body { get; set; }
        public bool IsPost { get; set; }
    }
}
