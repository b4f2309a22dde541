/*
 * Represents one email or text notification setting tied to a vendor contact card. The card is
 * chosen from the contact card list held two levels up the parent chain. The parent is kept
 * through a WeakReferenceEx and reached as ParentViewModel.ParentViewModel. That shared list is
 * watched for changes, so the local choices and the send flags stay consistent with the cards'
 * current email and mobile values.
 */
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Vendor.ContactCard;

public class VendorContactCardEmailSettingViewModel : EditViewModel<VendorContactCardEmailSettingModel>
{
	private VendorContactCardItemViewModel _selectedCard;
	private List<VendorContactCardItemViewModel> _contactCards;

	/// <summary>
	/// Weak link to the parent view model; ParentViewModel returns null once the target has been
	/// collected.
	/// </summary>
	private WeakReferenceEx<VendorEditViewModel> _parentViewModel;


	public VendorContactCardEmailSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
	{
	}

	public DelegateCommand RemoveCommand
	{
		get { return GetCommand(() => RemoveCommand, Remove); }
	}

	public List<VendorContactCardItemViewModel> ContactCards { get => _contactCards; set => SetProperty(ref _contactCards, value); }

	public VendorEditViewModel ParentViewModel
	{
		get { return _parentViewModel?.Target; }
		set { _parentViewModel = new(value); }
	}

	/// <summary>
	/// A new selection copies the card's IdForSave into Model, or the default Guid when the
	/// selection is cleared, along with its Id. It then asks the grandparent view model to recheck
	/// validation.
	/// </summary>
	public VendorContactCardItemViewModel SelectedCard
	{
		get => _selectedCard;
		set
		{
			if (SetProperty(ref _selectedCard, value))
			{
				Model.VendorContactCardIdForSave = value?.IdForSave ?? default;
				Model.VendorContactCardId = value?.Model.Id;
				ParentViewModel?.ParentViewModel?.CheckValidationStatus();
			}
		}
	}

	/// <summary>
	/// True only when the selected card has both a non-blank email and a non-blank mobile.
	/// </summary>
	public bool CanChangeEmailAndText => 
		!string.IsNullOrWhiteSpace(SelectedCard?.Email) &&
		!string.IsNullOrWhiteSpace(SelectedCard?.Mobile);

	public bool SendEmail { get => Model.SendEmail; set { Model.SendEmail = value; RaisePropertyChanged(() => SendEmail); } }

	public bool SendText { get => Model.SendText; set { Model.SendText = value; RaisePropertyChanged(() => SendText); } }

	public VendorContactCardEmailSettingType SettingType { get => Model.SettingType; set { Model.SettingType = value; RaisePropertyChanged(() => SettingType); } }

	#region Init

	/// <summary>
	/// The base task is started first and returned unawaited after the local setup. The saved
	/// selection is looked up in the full card list, not the filtered ContactCards.
	/// </summary>
	protected override Task<bool> InitializeInternal()
	{
		var task = base.InitializeInternal();

		ContactCards = new List<VendorContactCardItemViewModel>(ParentViewModel.ParentViewModel.ContactCards.ContactCardModels.Where(ContactCardFilter));
		// CollectionChangedEventManager subscribes through the WPF weak event pattern;
		// DestroyInternal removes the same handler.
		CollectionChangedEventManager.AddHandler(ParentViewModel.ParentViewModel.ContactCards.ContactCardModels, OnContactCardModelsCollectionChanged);

		if (Model.VendorContactCardId.HasValue)
		{
			SelectedCard = ParentViewModel.ParentViewModel.ContactCards.ContactCardModels.FirstOrDefault(x =>
				x.Model.Id == Model.VendorContactCardId);
		}

		return task;
	}

	protected override void DestroyInternal()
	{
		base.DestroyInternal();

		CollectionChangedEventManager.RemoveHandler(ParentViewModel.ParentViewModel.ContactCards.ContactCardModels, OnContactCardModelsCollectionChanged);
	}

	private void OnContactCardModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
	{
		RecreateContactCards();
	}

	#endregion

	#region Helpers

	/// <summary>
	/// The list is rebuilt on every change. The selection and both flags are cleared if an enabled
	/// flag now lacks its channel: for example, with SendText on and the card's mobile cleared,
	/// SelectedCard becomes null and both flags turn false. With no selection, both flags are
	/// always reset.
	/// </summary>
	public void RecreateContactCards()
	{
		ContactCards = new List<VendorContactCardItemViewModel>(ParentViewModel.ParentViewModel.ContactCards.ContactCardModels.Where(ContactCardFilter));

		if (SelectedCard != null)
		{
			if ((SendEmail && string.IsNullOrWhiteSpace(SelectedCard.Email)) || (SendText && string.IsNullOrWhiteSpace(SelectedCard.Mobile)))
			{
				SelectedCard = null;
				SendEmail = SendText = false;
			}
		}
		else
		{
			SendEmail = SendText = false;
		}
	}

	/// <summary>
	/// Offers only named cards that have at least a mobile or an email.
	/// </summary>
	private bool ContactCardFilter(VendorContactCardItemViewModel card)
	{
		return !string.IsNullOrEmpty(card.ContactName) && (!string.IsNullOrWhiteSpace(card.Mobile) || !string.IsNullOrWhiteSpace(card.Email));
	}

	private void Remove()
	{
		ParentViewModel.ParentViewModel.ContactCards.DeleteContactEmailSetting(this);
	}

	#endregion
}
