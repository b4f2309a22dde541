/*
 * True when the app context is activated; otherwise the current App's IsActive, or false when
 * there is no App.
 */
using OMS.Core.Base;
using System.Windows;
using OMS.View.Core.Helpers;

namespace OMS.Helpers;

public class ActiveManager(OMS.View.Core.Helpers.AppContext appContext) : IActiveManager
{
    public bool IsActive()
    {
        if (appContext.IsActivated())
            return true;

        var app = Application.Current as App;
        return app?.IsActive ?? false;
    }
}
