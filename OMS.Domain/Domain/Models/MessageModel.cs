/*
 * Holds one message's sender, date and text, plus an IsSender flag.
 */
using System;

namespace OMS.Domain.Models
{
    public class MessageModel
    {
        public string From { get; set; }
        public DateTime Date { get; set; }
        public string Message { get; set; }
        public bool IsSender { get; set; }
    }
}
