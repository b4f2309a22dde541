/*
 * Holds one background-job log entry: the URL and parameters, request and response, any exception,
 * and how long the run took.
 */
using System;

namespace OMS.Models.Shared.Logs
{
    public class BackgroundLogDto
    {
        public string Url { get; set; }
        public string Params { get; set; }
        public DateTime Date { get; set; }
        public string Request { get; set; }
        public string Response { get; set; }
        public string Exception { get; set; }
        public TimeSpan ExecutionTime { get; set; }
    }
}
