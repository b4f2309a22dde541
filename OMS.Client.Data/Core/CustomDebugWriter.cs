/*
 * A TextWriter whose Write and WriteLine overrides do nothing beyond calling the base TextWriter
 * versions, and which reports UTF-8 as its encoding.
 */
using System.IO;
using System.Text;

namespace OMS.Client.Data.Core;

    public class CustomDebugWriter : TextWriter
    {
        public override void WriteLine(string value)
        {
            base.WriteLine(value);
        }

        public override void Write(string value)
        {
            base.Write(value);
        }

        public override Encoding Encoding => Encoding.UTF8;
    }
