/*
 * Returns the GUID token assigned to a newly registered pending email.
 */
using System;

namespace OMS.Models.Shared.Outlook
{
    public class RegisterPendingEmailResult
    {
        public Guid Token { get; set; }
    }
}
