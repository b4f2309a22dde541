/*
 * Converts an ASP.NET Core HttpContext into a framework-neutral request object and holds that
 * object's data. ToGeneric copies the headers, query string, path, method, user agent, client
 * address and forwarded port. It rebuilds the absolute Url from the request's own parts through
 * BuildUrl and keeps a reference to the body stream. The query string and forwarded port lookups
 * are wrapped so that a failure yields a fallback value, and a port failure is recorded in Errors
 * under the property's name. GetInputStream reads that body as text later, so the stream must
 * still be open and readable when it is called.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using static xCore.solvodexCore;
using static xCore.modLogger;
using xCore;

namespace xCore
{
    [Microsoft.VisualBasic.CompilerServices.StandardModule]
    public sealed class GenericHttpRequestAsp
    {
        public static GenericHttpRequest ToGeneric(HttpContext Context)
        {
            var GenericVersion = new GenericHttpRequest();
            var Request = Context.Request;

            GenericVersion.Headers = new solvodexDictionary();
            foreach (KeyValuePair<string, StringValues> item in Request.Headers)
            {
                // StringValues converts to a single string, joining several values for one header
                // with commas.
                GenericVersion.Headers.Add(item.Key, (string)item.Value);
            }

            try
            {
                // Leading question marks are stripped so the stored query string starts at its
                // first key. Any failure leaves an empty string instead.
                GenericVersion.QueryString = Request.GetQueryString().TrimStart('?');
            }
            catch (Exception ex)
            {
                GenericVersion.QueryString = "";
            }

            GenericVersion.Path = Request.Path;
            // new Uri throws for a string it cannot parse, and that is not caught here, so a
            // malformed scheme or host fails the whole conversion.
            GenericVersion.Url = new Uri(BuildUrl(Request));

            GenericVersion.HttpMethod = Request.Method;
            // The RequestType setter also writes HttpMethod, so both end up holding the same verb.
            GenericVersion.RequestType = Request.Method;

            // Null, not empty, when the header is absent.
            GenericVersion.UserAgent = Request.Headers.TryGetValue("User-Agent", out var UserAgent) ? (string)UserAgent : null;

            GenericVersion.UserHostAddress_Forwarded = Request.UserHostAddress_Forwarded();
            try
            {
                GenericVersion.UrlPort_Forwarded = Request.UrlPort_Forwarded();
            }
            catch (Exception ex)
            {
                // The getter treats any value of zero or less as unset, so -1 makes
                // UrlPort_Forwarded fall back to Url.Port. The cause is kept in Errors.
                GenericVersion.UrlPort_Forwarded = -1;
                GenericVersion.Errors.Add("UrlPort_Forwarded", ex);
            }

            // Stores the body stream object rather than its contents; the reading happens later
            // through GetInputStream.
            GenericVersion.InputStream = Request.Body;

            return GenericVersion;
        }

        private static string Scheme_TrailingCharacters = "://";

        public static string BuildUrl(HttpRequest Request)
        {
            if (Request is null)
            {
                return null;
            }

            return $"{(string)solvodexCore.Nz(Request.Scheme, "")}{Scheme_TrailingCharacters}{(string)solvodexCore.Nz(Request.Host.Value, "")}{(string)solvodexCore.Nz(Request.PathBase.Value, "")}{(string)solvodexCore.Nz(Request.Path.Value, "")}{(string)solvodexCore.Nz(Request.QueryString.Value, "")}";
        }
    }

    public class GenericHttpRequest
    {
        private string _RequestType;
        private int _UrlPortForwarded;

        public Dictionary<string, Exception> Errors
        {
            get
            {
                return _Errors;
            }

            set
            {
                _Errors = value;
            }
        }

        public string UserAgent
        {
            get
            {
                return _UserAgent;
            }

            set
            {
                _UserAgent = value;
            }
        }

        public Uri Url
        {
            get
            {
                return _Url;
            }

            set
            {
                _Url = value;
            }
        }

        public solvodexDictionary Headers
        {
            get
            {
                return _Headers;
            }

            set
            {
                _Headers = value;
            }
        }

        public string QueryString
        {
            get
            {
                return _QueryString;
            }

            set
            {
                _QueryString = value;
            }
        }

        public string UserHostAddress_Forwarded
        {
            get
            {
                return _UserHostAddress_Forwarded;
            }

            set
            {
                _UserHostAddress_Forwarded = value;
            }
        }

        public bool IsInternal
        {
            get
            {
                return _IsInternal;
            }

            set
            {
                _IsInternal = value;
            }
        }

        // In some configurations, the port should be resolved as the forwarded port (ie. Apache) and cannot be determined from whatever is at the end of the Request's Url.
        public int UrlPort_Forwarded
        {
            get
            {
                // A stored 8080 wins. A stored 0 or -1 gives Url.Port instead, which for an https
                // Url without an explicit port is 443. Url must be set before this is read, or it
                // throws NullReferenceException.
                return _UrlPortForwarded > 0 ? _UrlPortForwarded : Url.Port;
            }

            set
            {
                _UrlPortForwarded = value;
            }
        }

        public string HttpMethod
        {
            get
            {
                return _HttpMethod;
            }

            set
            {
                _HttpMethod = value;
            }
        }

        public string RequestType
        {
            get
            {
                return _RequestType;
            }

            set
            {
                // Setting RequestType always overwrites HttpMethod, but setting HttpMethod alone
                // leaves RequestType unchanged.
                HttpMethod = value;

                _RequestType = value;
            }
        }

        public string ContentType
        {
            get
            {
                return _ContentType;
            }

            set
            {
                _ContentType = value;
            }
        }

        public string[] AcceptTypes
        {
            get
            {
                return _AcceptTypes;
            }

            set
            {
                _AcceptTypes = value;
            }
        }

        public string Path
        {
            get
            {
                return _Path;
            }

            set
            {
                _Path = value;
            }
        }

        public System.IO.Stream InputStream
        {
            get
            {
                return _InputStream;
            }

            set
            {
                _InputStream = value;
            }
        }

        public GenericHttpRequest() // Required for the deserialization of the message payload
        {
            IsInternal = false;

            // Errors is created here so that ToGeneric can add to it right away.
            Errors = new Dictionary<string, Exception>();
        }

        public GenericHttpRequest(string Url, string QueryString) : this()
        {
            this.Url = new Uri(Url);
            this.QueryString = QueryString;
            // Written to the field rather than the property. Uri.Port already supplies the
            // scheme's default port when the Url names none.
            _UrlPortForwarded = this.Url.Port;
            this.Path = this.Url.AbsolutePath;
            // Goes through the RequestType setter, so HttpMethod becomes GET as well.
            this.RequestType = "GET";
        }

        private Dictionary<string, Exception> _Errors;

        private string _UserAgent;

        private Uri _Url;

        private solvodexDictionary _Headers;

        private string _QueryString;

        private string _UserHostAddress_Forwarded;

        private bool _IsInternal;

        private string _HttpMethod;  // GET, POST, PUT, DELETE, etc...

        private string _ContentType;

        private string[] _AcceptTypes;

        private string _Path;

        private System.IO.Stream _InputStream;

        public string GetInputStream()
        {
            try
            {
                // Rewinds only when something has already read the stream, so a second call
                // returns the same text. A stream that cannot report or change its position throws
                // here, and that exception lands in the catch.
                if (InputStream.Position > 0L)
                {
                    InputStream.Seek(0L, System.IO.SeekOrigin.Begin);
                }

                // Reads from the current position to the end and trims any surrounding whitespace.
                return new System.IO.StreamReader(InputStream).ReadToEnd().Trim();
            }
            catch (Exception ex)
            {
                // The exception is handed to Logger.LogException_LogOnly, and whatever that call
                // returns is what gets thrown.
                throw Logger.LogException_LogOnly(ex, "GetInputStream");
            }
        }
    }
}
