/*
 * Represents one member row in a vendor contact group: a contact card picked from the vendor's
 * card list, plus an administrator flag. The card list sits three parent levels up and is watched
 * with a weak collection-changed handler. The local filtered copy is rebuilt whenever that list
 * changes, and removal is delegated to the owning group view model.
 */
using MireDex.Client.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Vendor.ContactCard;

public class VendorContactCardGroupInfoViewModel : EditViewModel
{
	private VendorContactCardItemViewModel _selectedContactCard;
	private List<VendorContactCardItemViewModel> _contactCards;
	
	private bool _isAdministrator;
	private WeakReferenceEx<VendorContactGroupViewModel> _parentViewModel;


	public VendorContactCardGroupInfoViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
	{
	}

	public DelegateCommand RemoveCommand
	{
		get { return GetCommand(() => RemoveCommand, Remove); }
	}

	/// <summary>
	/// The parent is held through WeakReferenceEx, so Target is null once the parent has been
	/// collected.
	/// </summary>
	public VendorContactGroupViewModel ParentViewModel
	{
		get { return _parentViewModel?.Target; }
		set { _parentViewModel = new(value); }
	}

	/// <summary>
	/// Identifier of this member entry; it is neither assigned nor read in this class.
	/// </summary>
	public Guid IdForSave { get; set; }

	public List<VendorContactCardItemViewModel> ContactCards { get => _contactCards; set => SetProperty(ref _contactCards, value); }

	public bool IsAdministrator { get => _isAdministrator; set => SetProperty(ref _isAdministrator, value); }

	public VendorContactCardItemViewModel SelectedContactCard => _selectedContactCard;

	/// <summary>
	/// The selection changes only through this method, which stores the card and raises the
	/// property change directly.
	/// </summary>
	public void SetContactCard(VendorContactCardItemViewModel card)
	{
		_selectedContactCard = card;
		RaisePropertyChanged(() => SelectedContactCard, false);
	}

	private void Remove()
	{
		ParentViewModel.RemoveGroupItem(this);
	}

	#region Init

	protected override Task<bool> InitializeInternal()
	{
		var task = base.InitializeInternal();

		// The filtered copy is taken from the vendor-level card list, and the weak subscription
		// keeps it current until DestroyInternal removes the handler.
		ContactCards = new List<VendorContactCardItemViewModel>(ParentViewModel.ParentViewModel.ParentViewModel.ContactCards.ContactCardModels.Where(ContactCardFilter));
		CollectionChangedEventManager.AddHandler(ParentViewModel.ParentViewModel.ParentViewModel.ContactCards.ContactCardModels, OnContactCardModelsCollectionChanged);

		return task;
	}

	protected override void DestroyInternal()
	{
		base.DestroyInternal();

		CollectionChangedEventManager.RemoveHandler(ParentViewModel.ParentViewModel.ParentViewModel.ContactCards.ContactCardModels, OnContactCardModelsCollectionChanged);
	}

	/// <summary>
	/// A change rebuilds the card list but leaves _selectedContactCard as it was, even if that card
	/// no longer appears.
	/// </summary>
	private void OnContactCardModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
	{
		ContactCards = new List<VendorContactCardItemViewModel>(ParentViewModel.ParentViewModel.ParentViewModel.ContactCards.ContactCardModels.Where(ContactCardFilter));
	}

	/// <summary>
	/// Unlike the email-setting filter, only a non-empty contact name is required.
	/// </summary>
	private bool ContactCardFilter(VendorContactCardItemViewModel card)
	{
		return !string.IsNullOrEmpty(card.ContactName);
	}

	#endregion
}
