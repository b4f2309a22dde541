/*
 * Contract for results that expose a settable list of error messages.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Base
{
    public interface IErrorsResult
    {
        IList<string> Errors { get; set; }
    }
}
