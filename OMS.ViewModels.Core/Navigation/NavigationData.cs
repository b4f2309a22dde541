using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Core.Navigation;

/// <summary>
/// Handed by the screen that opens an editor: the message the editor sends with the saved record's Id.
/// </summary>
public class NavigationData
{
    public EventMessageTypes? OnSave { get; set; }
}
