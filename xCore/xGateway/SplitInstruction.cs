/*
 * Holds one split entry. Only xMid and xAmount go into Newtonsoft JSON; XferOutRefnum, xKey and
 * DynamoSettings are marked JsonIgnore and are left out.
 */
using Microsoft.VisualBasic;
using Newtonsoft.Json;

namespace xCore.xGateway
{
    public class SplitInstruction
    {
        public string xMid;

        public string xAmount;

        [JsonIgnore]
        public long XferOutRefnum;

        private object _DynamoSettings;

        [JsonIgnore]
        public string xKey;

        [JsonIgnore]
        public object DynamoSettings
        {
            get => _DynamoSettings;
            set => _DynamoSettings = value;
        }
    }
}
