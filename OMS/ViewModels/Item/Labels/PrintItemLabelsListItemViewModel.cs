/*
 * A selectable row for label printing that wraps a SellingItemModel. It exposes the item's SKU,
 * name and description read-only, and holds an editable note, rate and label count. When the user
 * changes Selected, the parent is told through SelectionChanged; SelectInternal changes the
 * selection without telling the parent.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.ComponentModel.DataAnnotations;

namespace OMS.ViewModels.Item.Labels
{
	public class PrintItemLabelsListItemViewModel : EditViewModel<SellingItemModel>, ISelectableItemViewModel
	{
		#region Fields

		/// <summary>
		/// Kept as a WeakReferenceEx rather than a direct reference; ParentViewModel returns null
		/// while nothing has been assigned, so the calls on it are skipped.
		/// </summary>
		private WeakReferenceEx<PrintItemLabelsViewModel> _parentViewModel;
		private string _note;
		private decimal? _rate;
		private int _labelsCount;
		private bool _selected;

		#endregion

		#region Constructor

		public PrintItemLabelsListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
		{
		}

		#endregion

		#region Properties

		public PrintItemLabelsViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<PrintItemLabelsViewModel>(value);
		}

		/// <summary>
		/// Null when the model has no AdditionalInfo, so the row shows an empty SKU rather than
		/// failing.
		/// </summary>
		public string Sku => Model.AdditionalInfo?.SKUNumber;

		public string Name => Model.Name;

		public string Description => Model.Description;

		[StringLengthRule(25)]
		public string Note { get => _note; set => SetProperty(() => Note, ref _note, value); }

		public decimal? Rate { get => _rate; set => SetProperty(() => Rate, ref _rate, value); }

		public int LabelsCount { get => _labelsCount; set => SetProperty(() => LabelsCount, ref _labelsCount, value); }

		/// <summary>
		/// The property is stored and raised first, and only then is the parent told, so the parent
		/// sees the new value when it reacts.
		/// </summary>
		public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.SelectionChanged(); } }

		#endregion

		/// <summary>
		/// A row is printed only while it has no validation errors (e.g. a note over 25 characters).
		/// </summary>
		public bool IsValid()
		{
			return !HasErrors && !HasUnhandledErrors;
		}

		/// <summary>
		/// Writes the backing field and raises the change itself, skipping the Selected setter so
		/// that ParentViewModel.SelectionChanged is not called for changes that come through this
		/// method.
		/// </summary>
		public void SelectInternal(bool value)
		{
			_selected = value;
			RaisePropertyChanged(() => Selected, false);
		}
	}
}
