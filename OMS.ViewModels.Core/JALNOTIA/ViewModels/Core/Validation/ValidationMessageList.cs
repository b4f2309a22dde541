namespace OMS.ViewModels.Core.Validation;

/// <summary>
/// The validation messages a view model has at one moment, in rule order.
/// </summary>
public class ValidationMessageList
{
    public ValidationMessageList(IEnumerable<string> messages)
    {
        Items = (messages ?? Enumerable.Empty<string>()).Select(x => new ValidationMessage(x)).ToList();
    }

    public IList<ValidationMessage> Items { get; }
}

/// <summary>
/// One failed validation rule's message.
/// </summary>
public class ValidationMessage
{
    public ValidationMessage(string message)
    {
        Message = message;
    }

    public string Message { get; }
}
