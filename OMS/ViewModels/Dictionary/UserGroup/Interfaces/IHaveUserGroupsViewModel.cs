/*
 * Same shape as the categories parent contract, for user groups: a collection plus
 * expression-based property change raising.
 */
using System;
using System.Linq.Expressions;
using OMS.Models.Shared.Base;
using OMS.Utils;

namespace OMS.ViewModels.Dictionary.UserGroup.Interfaces
{
	public interface IHaveUserGroupsViewModel
	{
		ObservableRangeCollection<NameDto> UserGroups { get; set; }

		void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);
	}
}
