/*
 * Lists package units filtered by Name, opens their editor and deletes units. When it initializes,
 * it subscribes to the package-unit refresh message and reloads the list on each one. A delete
 * needs a selected row with an id, is refused while the unit is in use, asks Yes/No, and removes
 * the row locally only if the server delete succeeds.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Windows;

namespace OMS.ViewModels.Dictionary.PackageUnit;
using Dictionary = OMS.Resources.Dictionary;

public class PackageUnitListViewModel : ListViewModel<PackageUnitDto, NameFilter, PackageUnitDto>
{
	private readonly PackageUnitService _service;
	private readonly MessageDialog _messageDialog;
	private readonly NavigationExplorer _navigationExplorer;

	private string _name;

	public PackageUnitListViewModel(ViewParams viewParams, PackageUnitService service,
		NavigationManager navigationManager, Messenger messenger, MessageDialog messageDialog,
		NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager, messenger)
	{
		_service = service;
		_messageDialog = messageDialog;
		_navigationExplorer = navigationExplorer;
	}

	public string Name
	{ get => _name; set => SetProperty(ref _name, value); }

	protected override Task<bool> InitializeInternal()
	{
		// This model is passed as the recipient, so the handler is registered for this list.
		Messenger.Register<PackageUnitDto>(EventMessageTypes.RefreshPackageUnit, AddedNewModel, this);
		return base.InitializeInternal();
	}

	private void AddedNewModel(PackageUnitDto obj)
	{
		// Fire-and-forget reload; the payload is ignored.
		_ = RefreshData();
	}

	protected override void ApplySearchParams()
	{
		base.ApplySearchParams();
		// Set after the base call so Name is what goes into the search filter.
		Filter.Name = Name;
	}

	protected override Task ClearFilter()
	{
		// Clearing Name before the reload drops the filter, so every unit is loaded.
		Name = null;
		_ = RefreshData();
		return Task.CompletedTask;
	}

	protected async override Task Delete()
	{
		if (SelectedModel?.Id == null)
			return;

		// The row checked and confirmed is the one deleted, whatever is selected after the awaits.
		var selected = SelectedModel;

		if (await _service.IsInUse((long)selected.Id))
		{
			_messageDialog.Show(Dictionary.m_PackageUnitIsUsed, MessageType.Error);
			return;
		}

		var result = _messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question,
			MessageBoxButton.YesNo);

		// Only No stops here; any other answer goes on to delete.
		if (result == MessageBoxResult.No)
			return;

		if (await _service.Delete((long)selected.Id))
		{
			Items.Remove(selected);
		}

		// Runs after the server call whether or not the delete succeeded; the earlier returns skip
		// it.
		await base.Delete();
	}

	protected override IEnumerable<PackageUnitDto> MapSearchResultToItems(IEnumerable<PackageUnitDto> items)
	{
		// Service results are already rows, so they pass through unchanged.
		return items;
	}

	protected override void ShowEditDialog()
	{
		_navigationExplorer.ShowPackageUnitEdit();
	}
}
