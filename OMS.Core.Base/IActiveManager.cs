namespace OMS.Core.Base;

/// <summary>
/// Provide information about application state (IsActive)
/// </summary>
public interface IActiveManager
{
    /// <summary>
    /// Reports whether the application is currently active.
    /// </summary>
    bool IsActive();
}
