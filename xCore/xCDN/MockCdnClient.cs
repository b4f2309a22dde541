/*
 * Stands in for CdnClient by returning bytes from a caller-supplied function instead of fetching
 * them.
 */
using System;

using xCore;

namespace xCore.xCDN
{
    public class MockCdnClient : ICdnClient
    {
        private Func<string, byte[]> _GetMockDataFunction;
        public Func<string, byte[]> GetMockDataFunction
        {
            get { return _GetMockDataFunction; }
            set { _GetMockDataFunction = value; }
        }

        private System.Text.Encoding _Encoding;
        public System.Text.Encoding Encoding
        {
            get { return _Encoding; }
            set { _Encoding = value; }
        }

        /// <summary>
        /// GetMockDataFunction must be assigned first; invoking a null delegate throws
        /// NullReferenceException.
        /// </summary>
        public byte[] DownloadBytes(string path)
        {
            return GetMockDataFunction.Invoke(path);
        }

        public string DownloadString(string path)
        {
            // Text is the mock bytes decoded with the Encoding property.
            return DownloadBytes(path).GetString(Encoding);
        }
    }
}
