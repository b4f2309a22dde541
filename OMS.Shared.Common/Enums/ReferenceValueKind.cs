namespace OMS.Shared.Common.Enums;

/// <summary>
/// Id values with a meaning of their own: CreateObject marks an object that is still to be created.
/// </summary>
public enum ReferenceValueKind : long
{
    CreateObject = -1,
}
