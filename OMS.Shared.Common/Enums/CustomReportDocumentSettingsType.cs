namespace OMS.Shared.Common.Enums;

/// <summary>
/// The kind of document a saved custom report template is for.
/// </summary>
public enum CustomReportDocumentSettingsType
{
    Pallet = 0,
}
