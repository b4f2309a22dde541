using System;
using OMS.Core.Base.Events;
using OMS.Shared.Common.Weak;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.Core.Base;

/// <summary>
/// Base interface for view providers
/// </summary>
public interface IBaseViewModel
{
    /// <summary>
    /// Weak event, so subscribers are not kept alive by the view model.
    /// </summary>
    FastSmartWeakEvent<EventHandler<ChangeTitleEventArgs>> TitleChanged { get; }

    /// <summary>
    /// Helper to differentiate between view model with the same name
    /// </summary>
    string ViewUniqueIdentifier { get; }

    /// <summary>
    /// Expected once per view model before any refresh call.
    /// </summary>
    Task Initialize();

    Task RefreshViewParams();
    
    /// <summary>
    /// Invokes when a view from a module invokes another view from another module,
    /// and view model needs to refresh data, bypassing all the not necessary actions and just perform actual data refresh
    /// </summary>
    Task ExternalRefreshData();
    
    Task RefreshData();

    void Wait(bool state);
    void Destroy();
    /// <summary>
    /// The expression names the property; skipCanExecuteRaise and forceImmediateExecute let callers
    /// opt out of the command re-evaluation and immediate dispatch.
    /// </summary>
    void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);
    void RaiseCanExecuteChanged();

    /// <summary>
    /// Lets callers raise TitleChanged again without a title change.
    /// </summary>
    void ForceChangeTitle();
}

/// <summary>
/// HTTP verb selector; only GET and POST exist.
/// </summary>
public enum RequestType
{
    Get,
    Post
}
