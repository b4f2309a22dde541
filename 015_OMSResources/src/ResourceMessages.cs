namespace OMS.Resources;

/// <summary>
/// Messages of the pick order quick view's label printing; not in the first commit (texts worded from
/// the key names).
/// </summary>
public static class ResourceMessages
{
    public const string m_PrintPallets = "Print pallet labels too?";

    public const string m_ErrorFileLoadFailed = "Loading the label file failed";
}

/// <summary>
/// Captions of the pick order quick view's label printing questions; not in the first commit (texts
/// worded from the key names).
/// </summary>
public static class Prompts
{
    public const string m_AAANAME = "AAANAME";
}
