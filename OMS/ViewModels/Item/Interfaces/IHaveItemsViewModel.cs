/*
 * Exposes a view model's inventory items as a replaceable list of name entries, plus a
 * property-change notification that names the property by expression.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Utils;
using System.Linq.Expressions;

namespace OMS.ViewModels.Item.Interfaces;

public interface IHaveItemsViewModel
{
    #region Properties

    /// <summary>
    /// Represents a collection of inventory items.
    /// </summary>
    ObservableRangeCollection<NameDto> InventoryItems { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Both flags have defaults, so a caller can pass only the property expression.
    /// </summary>
    void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);

    #endregion
}
