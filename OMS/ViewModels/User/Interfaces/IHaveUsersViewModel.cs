/*
 * Exposes a replaceable list of users as name entries and a property-change notification that
 * names the property by expression, the same shape used for inventory items.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Utils;
using System.Linq.Expressions;

namespace OMS.ViewModels.User.Interfaces;

public interface IHaveUsersViewModel
{
    #region Properties

    /// <summary>
    /// Represents a collection of users.
    /// </summary>
    ObservableRangeCollection<NameDto> Users { get; set; }

    #endregion

    #region Methods

    void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);

    #endregion
}
