namespace OMS.Resources;

/// <summary>
/// Messages of the pick order quick view's label printing (texts worded from the key names).
/// </summary>
public static class ResourceMessages
{
    public const string m_PrintPallets = "Print pallet labels too?";

    public const string m_ErrorFileLoadFailed = "Loading the label file failed";
}

/// <summary>
/// Captions of the pick order quick view's label printing questions (texts worded from the key
/// names).
/// </summary>
public static class Prompts
{
    public const string m_AAANAME = "AAANAME";
}

/// <summary>
/// Gives the label texts in the user's language. The program has one language (the texts of
/// Dictionary.resx), so a text is given back as it is.
/// </summary>
public class ResourceKeyLanguageHandlerProvider
{
    private static readonly ResourceKeyLanguageHandlerProvider Instance = new();

    public static ResourceKeyLanguageHandlerProvider GetInstance() => Instance;

    public string this[string text] => text;
}

/// <summary>
/// Texts of the order restrictions and locks (texts worded from the key names).
/// </summary>
public static class Restrictions
{
    public const string l_actionError = "The action failed.";
}
