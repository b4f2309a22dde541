/*
 * Holds the parts of a check: the MICR line, account, routing and check number. They are public
 * strings that start empty, never null.
 */
namespace xCore
{

    public sealed class Checks
    {
        public class CheckInfo
        {
            public string Micr;
            public string Account;
            public string Routing;
            public string CheckNum;

            public CheckInfo()
            {
                Micr = "";
                Account = "";
                Routing = "";
                CheckNum = "";
            }
        }
    }

}
