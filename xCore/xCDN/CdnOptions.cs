/*
 * Mutable settings read by CdnClient on each download; each value is passed straight to xWeb.
 */
namespace xCore.xCDN
{
    public class CdnOptions
    {
        public CdnOptions()
        {
            // Only Timeout gets a non-default value; the strings stay null and UseAlternateIP
            // false until set.
            Timeout = 60000;
        }

        private string _UserAgent;
        public string UserAgent
        {
            get { return _UserAgent; }
            set { _UserAgent = value; }
        }

        private int _Timeout;
        public int Timeout
        {
            get { return _Timeout; }
            set { _Timeout = value; }
        }

        private string _CacheControl;
        public string CacheControl
        {
            get { return _CacheControl; }
            set { _CacheControl = value; }
        }

        private string _AlternateIP;
        public string AlternateIP
        {
            get { return _AlternateIP; }
            set { _AlternateIP = value; }
        }

        /// <summary>
        /// Tells xWeb whether to use AlternateIP.
        /// </summary>
        private bool _UseAlternateIP;
        public bool UseAlternateIP
        {
            get { return _UseAlternateIP; }
            set { _UseAlternateIP = value; }
        }
    }
}
