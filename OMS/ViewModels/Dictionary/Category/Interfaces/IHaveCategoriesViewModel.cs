/*
 * Lets a categories view model replace the parent's category collection and raise change
 * notification through a property expression.
 */
using System;
using System.Linq.Expressions;
using OMS.Models.Shared.Base;
using OMS.Utils;

namespace OMS.ViewModels.Dictionary.Category.Interfaces
{
	/// <summary>
	/// Indicates parent for CategoriesViewModel.
	/// </summary>
	public interface IHaveCategoriesViewModel
	{
		ObservableRangeCollection<NameDto> Categories { get; set; }

		void RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);
	}
}
