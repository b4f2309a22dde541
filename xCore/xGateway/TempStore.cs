
/*
 * Implements IymwDictionary and holds four public string fields, an AdditionalParameters
 * dictionary and a ListType. A new instance starts with AdditionalParameters null and ListType set
 * to Fields.
 */
namespace xCore.xGateway
{
    public class TempStore : IymwDictionary
    {
        private solvodexDictionary _AdditionalParameters;

        private solvodexDictionary.EnumListTypes _ListType;

        public string xCardNum;

        public string xDUKPT;

        public string xExp;

        public string xMagstripe;

        public TempStore()
        {
            AdditionalParameters = null;
            ListType = solvodexDictionary.EnumListTypes.Fields;
        }

        public solvodexDictionary AdditionalParameters
        {
            get => _AdditionalParameters;
            set => _AdditionalParameters = value;
        }

        public solvodexDictionary.EnumListTypes ListType
        {
            get => _ListType;
            set => _ListType = value;
        }
    }
}
