/*
 * Lets shared code fill a view model's user list and raise a change for a property chosen by an
 * expression.
 */
using OMS.Models.Shared.Base;
using OMS.Utils;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.User.Interfaces
{
    public interface IHaveUsersViewModel
    {
        ObservableRangeCollection<NameDto> Users { get; set; }
        void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);
    }
}
