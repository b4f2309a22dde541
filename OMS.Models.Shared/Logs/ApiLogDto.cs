/*
 * Holds one API call log entry: the call's URL, method and parameters, request and response
 * bodies, timing, status, byte sizes and error details.
 */
using System;

namespace OMS.Models.Shared.Logs
{
    public class ApiLogDto
    {
        public int Key { get; set; }
        public string Document { get; set; }
        public string Details { get; set; }
        public string Url { get; set; }
        public string Params { get; set; }
        public DateTime Date { get; set; }
        public string Request { get; set; }
        public string Response { get; set; }
        public string Exception { get; set; }
        public TimeSpan ExecutionTime { get; set; }
        public string RequestId { get; set; }
        public string Method { get; set; }
        /// <summary>
        /// Nullable, like UserId and the byte counts, so an entry can leave them unset.
        /// </summary>
        public int? StatusCode { get; set; }
        public long? UserId { get; set; }
        public long? RequestBytes { get; set; }
        public long? ResponseBytes { get; set; }
        public string ErrorType { get; set; }
    }
}
