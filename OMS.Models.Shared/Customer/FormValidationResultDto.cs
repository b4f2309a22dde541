using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Customer;

/// <summary>
/// Result of a form validation: every problem found, in the order reported. No errors means the
/// form may be saved.
/// </summary>
public class FormValidationResultDto
{
    public IList<FormValidationErrorDto> Errors { get; set; } = new List<FormValidationErrorDto>();

    /// <summary>
    /// The errors with their codes read as the error enum T, in the order reported.
    /// </summary>
    public IEnumerable<FormValidationError<T>> GetErrors<T>() where T : struct, Enum
    {
        return (Errors ?? Enumerable.Empty<FormValidationErrorDto>())
            .Select(x => new FormValidationError<T>
            {
                ErrorCode = (T)Enum.ToObject(typeof(T), x.ErrorCode),
                Message = x.Message
            });
    }
}
