/*
 * Reopens saved tab sessions by resolving each entry's stored type name and calling the navigation
 * manager's generic ShowMdi for that type through reflection. The shared ViewParams carries each
 * entry's Id into the screen being opened, so entries are restored one at a time in sequence
 * order.
 */
namespace OMS.Navigation;

public class TabSessionRestoreManager
{
    private readonly OMS.ViewModels.Core.Navigation.NavigationManager _navigationManager;
    private readonly MireDex.Client.Utils.ViewParams _viewParams;

    public TabSessionRestoreManager(
        OMS.ViewModels.Core.Navigation.NavigationManager navigationManager,
        MireDex.Client.Utils.ViewParams viewParams)
    {
        _navigationManager = navigationManager;
        _viewParams = viewParams;
    }

    public void RestoreAll(System.Collections.Generic.IEnumerable<OMS.View.Core.Helpers.Settings.TabSessionEntry> sessions)
    {
        foreach (var session in sessions)
        {
            TryRestore(session);
        }
    }

    private void TryRestore(OMS.View.Core.Helpers.Settings.TabSessionEntry entry)
    {
        if (string.IsNullOrEmpty(entry.ControlTypeName))
            return;

        // Type.GetType yields null for a name it cannot resolve, so such entries are skipped
        // silently.
        var type = System.Type.GetType(entry.ControlTypeName);
        if (type is null)
            return;

        try
        {
            if (entry.EntityId.HasValue)
            {
                // The Id is written to the shared ViewParams before ShowMdi is invoked, so the
                // opened screen can read it; an entry without an EntityId clears the Id.
                _viewParams["Id"] = entry.EntityId;
            }
            else
            {
                _viewParams["Id"] = null;
            }

            // A missing ShowMdi makes the invocation a no-op, while an ambiguous match throws and
            // is swallowed below.
            var showMdiMethod = typeof(OMS.ViewModels.Core.Navigation.NavigationManager)
                .GetMethod("ShowMdi")
                ?.MakeGenericMethod(type);

            // The four arguments are passed positionally and must match ShowMdi's parameter list.
            showMdiMethod?.Invoke(_navigationManager, [entry.Title, null, true, false]);
        }
        catch
        {
            // Ignorar errores individuales de restauracion
        }
    }
}
