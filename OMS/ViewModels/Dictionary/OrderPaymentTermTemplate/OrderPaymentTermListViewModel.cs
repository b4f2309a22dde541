/*
 * Lists payment-term templates, filtered by Name, opens the editor in template mode and deletes
 * templates. After it initializes, it listens for the template-refresh message that the editor
 * sends after saving, and reloads the whole list. A delete needs a selected row with an id, is
 * refused for a template in use, asks for confirmation, and removes the row locally only when the
 * server reports success.
 */
using System.Windows;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Orders.PaymentTerm;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.Navigation;
using OMS.Resources;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Dictionary.OrderPaymentTermTemplate;
using Dictionary = OMS.Resources.Dictionary;

public class OrderPaymentTermListViewModel : ListViewModel<OrderPaymentTermModel, SearchFilterModel, OrderPaymentTermModel>
{
	#region fields

	private string _name;
	private readonly OrderPaymentTermSettingsService _orderPaymentTermSettingsService;
	private readonly NavigationExplorer _navigationExplorer;
	private readonly MessageDialog _messageDialog;
	#endregion
	
	#region constructors
	public OrderPaymentTermListViewModel(ViewParams viewParams, NavigationManager navigationManager,
		Messenger messenger, OrderPaymentTermSettingsService orderPaymentTermSettingsService,
		NavigationExplorer navigationExplorer, MessageDialog messageDialog)
		: base(viewParams, orderPaymentTermSettingsService, navigationManager, messenger)
	{
		_orderPaymentTermSettingsService = orderPaymentTermSettingsService;
		_navigationExplorer = navigationExplorer;
		_messageDialog = messageDialog;
	}

	#endregion

	#region properties
	public string Name { get => _name; set => SetProperty(ref _name, value); }

	#endregion

	#region overrides

	/// <summary>
	/// The service already returns the row type, so results pass through unchanged.
	/// </summary>
	protected override IEnumerable<OrderPaymentTermModel> MapSearchResultToItems(IEnumerable<OrderPaymentTermModel> items)
	{
		return items;
	}

	protected override Task<bool> InitializeInternal()
	{
		Messenger.Register<OrderPaymentTermModel>(EventMessageTypes.RefreshOrderPaymentTermTemplate, AddedNewModel, this);
		return base.InitializeInternal();
	}

	protected void AddedNewModel(OrderPaymentTermModel value)
	{
		// Fire-and-forget reload; the received model is ignored.
		_ = RefreshData();
	}

	protected override void ShowEditDialog()
	{
		// The editor reads "ViewMode" as IsEditTemplate, so it opens as a template editor; no "Id"
		// is set here, so it starts a new template.
		ViewParams["ViewMode"] = true;
		_navigationExplorer.ShowOrderPaymentTermsEdit();
	}

	protected override Task ClearFilter()
	{
		// ApplySearchParams copies Name into Filter.Search, so clearing it before the reload
		// fetches every template.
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

		if (await _orderPaymentTermSettingsService.TemplateIsInUse((long)selected.Id))
		{
			_messageDialog.Show(Dictionary.m_OrderPaymentTermIsUsed, MessageType.Error);
			return;
		}

		var result = _messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.OKCancel);
		// Any answer other than Cancel goes on to delete.
		if (result == MessageBoxResult.Cancel)
			return;

		if (await _orderPaymentTermSettingsService.DeleteById((long)selected.Id))
		{
			Items.Remove(selected);
		}

		// Reached after the server call whether or not it succeeded; the in-use and cancel paths
		// return before it.
		await base.Delete();
	}

	protected override void ApplySearchParams()
	{
		base.ApplySearchParams();
		// Set after the base call so the name typed in the list is what the search uses.
		Filter.Search = Name;
	}

	#endregion overrides
}
