namespace OMS.ViewModels.Dictionary.Dimension;

/// <summary>
/// The errors the dimension editor tells the user about, each with its text.
/// </summary>
public static class ErrorCodes
{
    public static readonly ErrorCode DefaultDimensionsOnlyChange = new("Only the existing default dimensions can be changed.");
}

/// <summary>
/// One error the user is told about.
/// </summary>
public record ErrorCode(string Description);
