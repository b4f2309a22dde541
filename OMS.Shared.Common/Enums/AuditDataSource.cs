namespace OMS.Shared.Common.Enums;

/// <summary>
/// The parts of a document whose change history is shown.
/// </summary>
public enum AuditDataSource
{
    Header = 0,
    Items = 1,
}
