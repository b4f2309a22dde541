namespace OMS.ViewModels.Core.Base;

/// <summary>
/// Use this Interface for quick view only
/// </summary>
public interface IQuickViewUnsavedChanges
{
    bool HasUnsavedChanges { get; }
}
