/*
 * Marks failures to find or start the protocol helper, as distinct from draft-preparation errors.
 */
using System;

namespace OMS.Managers.Email.OutlookDraft;

public class OutlookDraftHelperUnavailableException : Exception
{
    public OutlookDraftHelperUnavailableException(string message)
        : base(message)
    {
    }

    public OutlookDraftHelperUnavailableException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
