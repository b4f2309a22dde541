namespace OMS.Models.Shared.Customer;

/// <summary>
/// One problem found by a form validation: the numeric code of its error enum and the text shown to
/// the user.
/// </summary>
public class FormValidationErrorDto
{
    public int ErrorCode { get; set; }

    public string Message { get; set; }
}

/// <summary>
/// A validation problem with its code read as the error enum of the form.
/// </summary>
public class FormValidationError<T> where T : struct, System.Enum
{
    public T ErrorCode { get; set; }

    public string Message { get; set; }
}
