/*
 * Backs the dialog that creates or edits one vendor contact card and picks the contact groups it
 * belongs to. InitViewParamsInternal reads the input model from ViewParams, which sets the create
 * or update mode. InitializeInternal then fills Model and builds the group lists. Save writes
 * SelectedGroups back into Model.GroupInfos and closes the window with a result. Groups made in
 * AddNewGroup are kept in _newGroups and returned with the result alongside the card.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Base;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using StringLengthRuleAttribute = OMS.ViewModels.Core.Attributes.StringLengthRuleAttribute;

namespace OMS.ViewModels.Vendor.ContactCard;

public class VendorContactCardEditViewModel : EditViewModel<VendorContactCardModel>
{
	private readonly NavigationExplorer _navigationExplorer;
	/// <summary>
	/// Set only in create mode; Save tests this field to choose between the create and update
	/// branches.
	/// </summary>
	private VendorCreateContactCardModel _createContactCardModel;
	private readonly VendorService _vendorService;
	/// <summary>
	/// Set only in update mode; its ContactCard replaces Model during initialization.
	/// </summary>
	private VendorUpdateContactCardModel _inputModel;
	private ObservableCollection<VendorContactGroupModel> _groups;
	/// <summary>
	/// Groups added through AddNewGroup in this dialog session; they are handed back in
	/// VendorContactCardEditResult next to the card.
	/// </summary>
	private readonly IList<VendorContactGroupModel> _newGroups = new List<VendorContactGroupModel>();
	private ObservableCollection<VendorContactGroupModel> _selectedGroups;


	public VendorContactCardEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationExplorer navigationExplorer, VendorService vendorService, Messenger messenger, NavigationManager navigationManager) : base(validationManager, viewParams, navigationManager, messenger)
	{
		_vendorService = vendorService;
		_navigationExplorer = navigationExplorer;
	}

	public DelegateCommand CloseCommand
	{
		get { return GetCommand<DelegateCommand, BaseChildControl>(() => CloseCommand, Close); }
	}
	public DelegateCommand AddNewGroupCommand
	{
		get { return GetCommand<DelegateCommand, string>(() => AddNewGroupCommand, AddNewGroup); }
	}

	public ObservableCollection<VendorContactGroupModel> Groups { get => _groups; set => SetProperty(ref _groups, value); }

	public ObservableCollection<VendorContactGroupModel> SelectedGroups { get => _selectedGroups; set => SetProperty(ref _selectedGroups, value); }

	[RequiredRule(Order = 0), StringLengthRule(100, Order = 1)]
	public string ContactName { get => Model.ContactName; set => SetProperty(() => ContactName, () => Model.ContactName, Model, value); }

	[StringLengthRule(100)]
	public string Title { get => Model.Title; set => SetProperty(() => Title, () => Model.Title, Model, value); }

	[StringLengthRule(20)]
	public string Phone { get => Model.Phone; set => SetProperty(() => Phone, () => Model.Phone, Model, value); }

	[StringLengthRule(20)]
	public string Mobile { get => Model.Mobile; set => SetProperty(() => Mobile, () => Model.Mobile, Model, value); }

	[StringLengthRule(20)]
	public string Fax { get => Model.Fax; set => SetProperty(() => Fax, () => Model.Fax, Model, value); }


	[EmailRule(Order = 1), StringLengthRule(50, Order = 2)]
	public string Email { get => Model.Email; set => SetProperty(() => Email, () => Model.Email, Model, value); }

	/// <summary>
	/// These flag setters write straight to Model and raise no property change of their own.
	/// </summary>
	public bool ItemReceipt { get => Model.ItemReceipt; set => Model.ItemReceipt = value; }

	public bool PO { get => Model.PO; set => Model.PO = value; }

	public bool Credit { get => Model.Credit; set => Model.Credit = value; }

	public bool Bill { get => Model.Bill; set => Model.Bill = value; }

	public bool VendorReport => Model.VendorReport;

	#region Init

	/// <summary>
	/// The update model is checked first, so the create model is read only when the
	/// "InputParameter" entry does not hold an update model.
	/// </summary>
	protected override void InitViewParamsInternal()
	{
		if (ViewParams.HasValue<VendorUpdateContactCardModel>("InputParameter"))
		{
			_inputModel = ViewParams.Get<VendorUpdateContactCardModel>("InputParameter");
		}
		else if (ViewParams.HasValue<VendorCreateContactCardModel>("InputParameter"))
		{
			_createContactCardModel = ViewParams.Get<VendorCreateContactCardModel>("InputParameter");
		}
	}

	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();

		IList<VendorContactGroupModel> startSelectedGroups = null;

		// Create mode: seed the new card with the vendor and the suggested name, and take the
		// candidate groups from the caller.
		if (_createContactCardModel != null)
		{
			Model.VendorId = _createContactCardModel.VendorId;
			ContactName = _createContactCardModel.Name;
			startSelectedGroups = _createContactCardModel.Groups;
		}

		// Update mode swaps in the existing card, so anything written to Model above is replaced.
		// Every other case is treated as a new card and gets all four flags switched on.
		if (_inputModel != null)
		{
			Model = _inputModel.ContactCard;
			startSelectedGroups = _inputModel.Groups;
		}
		else
		{
			ItemReceipt = true;
			PO = true;
			Credit = true;
			Bill = true;
		}

		// ReSharper disable once PossibleInvalidOperationException
		startSelectedGroups ??= await _vendorService.LoadContactGroups(Model.VendorId.Value);

		var groups = new ObservableCollection<VendorContactGroupModel>();
		var selectedGroups = new ObservableCollection<VendorContactGroupModel>();

		// Every candidate group is listed, and it is preselected when the card already has a group
		// info with the same IdForSave. Example: candidates A, B and C with GroupInfos holding
		// only B give Groups [A, B, C] and SelectedGroups [B]; a null GroupInfos selects none.
		foreach (var group in startSelectedGroups)
		{
			groups.Add(group);

			var existGroup = Model.GroupInfos?.FirstOrDefault(x => x.IdForSave == group.IdForSave);

			if (existGroup != null)
			{
				selectedGroups.Add(group);
			}
		}

		Groups = groups;
		SelectedGroups = selectedGroups;

		return true;
	}

	#endregion

	#region Command action methods

	protected override async Task<bool> Save(BaseChildControl windowBaseChildControl)
	{
		if (_createContactCardModel != null)
		{
			#region Create

			// A new card gets one group info per selected group; nothing here removes duplicates
			// already present in GroupInfos.
			Model.GroupInfos ??= new List<VendorContactCardGroupInfoModel>();

			foreach (var selectedGroup in SelectedGroups)
			{
				Model.GroupInfos.Add(new VendorContactCardGroupInfoModel
				{
					Id = selectedGroup.Id,
					IdForSave = selectedGroup.IdForSave,
					Name = selectedGroup.Name
				});
			}

			// With SaveImmediately the card is saved through the service here and the window
			// returns only the saved id. Otherwise the caller receives the unsaved card plus the
			// new groups, and control falls through to the final return.
			if (_createContactCardModel.SaveImmediately)
			{
				var savedCardId = await _vendorService.SaveContactCard(Model);

				_navigationExplorer.CloseWindow(windowBaseChildControl, new CloseParameter
				{
					IsCancel = false,
					Result = savedCardId
				});

				return true;
			}
			else
			{
				_navigationExplorer.CloseWindow(windowBaseChildControl, new CloseParameter
				{
					IsCancel = false,
					Result = new VendorContactCardEditResult
					{
						ContactCard = Model,
						NewGroups = _newGroups
					}
				});
			}

			#endregion
		}
		else
		{
			#region Update

			// Add group infos to the ContactCardModel

			foreach (var existGroup in Model.GroupInfos.ToList())
			{
				if (SelectedGroups.FirstOrDefault(x => x.IdForSave == existGroup.IdForSave) == null)
				{
					Model.GroupInfos.Remove(existGroup);
				}
			}

			// The two passes reconcile GroupInfos with SelectedGroups by IdForSave. Example: infos
			// {A, B} with selection {B, C} lose A and gain C, ending as {B, C}. Added infos carry
			// only IdForSave and Name.
			foreach (var selectedGroup in SelectedGroups)
			{
				if (Model.GroupInfos.FirstOrDefault(x => x.IdForSave == selectedGroup.IdForSave) == null)
				{
					 Model.GroupInfos.Add(new VendorContactCardGroupInfoModel
					{
						IdForSave = selectedGroup.IdForSave,
						Name = selectedGroup.Name
					});
				}
			}

			#endregion

			_navigationExplorer.CloseWindow(windowBaseChildControl, new CloseParameter
			{
				IsCancel = false,
				Result = new VendorContactCardEditResult
				{
					ContactCard = Model,
					NewGroups = _newGroups
				}
			});
		}

		return true;
	}

	/// <summary>
	/// Closes without a CloseParameter, so the card and any groups added in this session are not
	/// returned.
	/// </summary>
	private void Close(BaseChildControl windowBaseChildControl)
	{
		_navigationExplorer.CloseWindow(windowBaseChildControl);
	}

	private void AddNewGroup(string name)
	{
		// The dialog is fed through the shared ViewParams "InputParameter" entry, with the
		// proposed name and all current group names as ReservedNames.
		ViewParams["InputParameter"] = new AddContactGroupInitModel
		{
			Name = name,
			ReservedNames = Groups.Select(x => x.Name).ToList()
		};

		var dialogResult = _navigationExplorer.CustomerContactGroupEditDialog();

		// Result is a nullable bool; only an explicit true with a non-null NameModel creates a
		// group.
		if (dialogResult.Result.HasValue && dialogResult.Result.Value)
		{
			var groupModel = dialogResult.GetOutputResult<NameModel>();

			if (groupModel == null)
				return;

			// The new group gets a fresh IdForSave and no Id. It is selected at once and added to
			// the same collection Groups exposes, as well as to _newGroups for the result.
			var newGroup = new VendorContactGroupModel
				{ IdForSave = Guid.NewGuid(), Name = groupModel.Name };
			SelectedGroups.Add(newGroup);
			_groups.Add(newGroup);
			_newGroups.Add(newGroup);
		}
	}

	#endregion
}
