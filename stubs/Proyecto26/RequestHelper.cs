// Stand-in for Proyecto26 RestClient's RequestHelper, ResponseHelper and RequestException (RestClient for
// Unity is not served by any registry). Every RequestHelper member is virtual, so a subclass can build
// its Uri or add headers at send time.
using System;
using System.Collections.Generic;

namespace Proyecto26
{
    public class RequestHelper
    {
        public virtual string Uri { get; set; }
        public virtual string Method { get; set; }
        public virtual string BodyString { get; set; }
        public virtual Dictionary<string, string> Params { get; set; } = new Dictionary<string, string>();
        public virtual Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public virtual string ContentType { get; set; } = "application/json";
        /// <summary>Seconds; null waits as long as the server takes.</summary>
        public virtual int? Timeout { get; set; }
        /// <summary>Writes each request and its answer to standard error.</summary>
        public virtual bool EnableDebug { get; set; }
    }

    public class ResponseHelper
    {
        public long StatusCode { get; set; }
        public string Text { get; set; }
        public byte[] Data { get; set; }
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
    }

    public class RequestException : Exception
    {
        public RequestException(string message, bool isHttpError, bool isNetworkError, long statusCode, string response)
            : base(message)
        {
            IsHttpError = isHttpError;
            IsNetworkError = isNetworkError;
            StatusCode = statusCode;
            Response = response;
        }

        public bool IsHttpError { get; }
        public bool IsNetworkError { get; }
        public long StatusCode { get; }
        /// <summary>The body text of the answer ("" when none arrived).</summary>
        public string Response { get; }
    }
}
