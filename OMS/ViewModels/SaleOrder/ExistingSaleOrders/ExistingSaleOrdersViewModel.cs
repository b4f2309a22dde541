/*
 * Lists the existing sale orders passed in through the view parameters and opens a chosen one
 * through the transaction navigation helper. Initialization fills Items and preselects the first
 * entry, and OpenDocument falls back to that selection when the command has no argument.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.ExistingSaleOrders;

public class ExistingSaleOrdersViewModel : BaseViewModel
{
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;

	private ObservableRangeCollection<SaleOrderShortDto> _items;

	private SaleOrderShortDto _selectedItem;

	public DelegateCommand OpenDocumentCommand => GetCommand<DelegateCommand, SaleOrderShortDto>(() => OpenDocumentCommand, OpenDocument);

	public ObservableRangeCollection<SaleOrderShortDto> Items
	{
		get => _items;
		private set
		{
			_items = value;
			RaisePropertyChanged(() => Items);
		}
	}

	public SaleOrderShortDto SelectedItem
	{
		get => _selectedItem;
		private set
		{
			_selectedItem = value;
			RaisePropertyChanged(() => SelectedItem);
		}
	}

	public ExistingSaleOrdersViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ITransactionNavigationHelper transactionNavigationHelper)
		: base(navigationManager, messenger, viewParams)
	{
		_transactionNavigationHelper = transactionNavigationHelper;
	}

	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();
		// Without an InputModel entry, Items stays null and nothing is selected.
		if (ViewParams.HasValue<IList<SaleOrderShortDto>>("InputModel"))
		{
			IList<SaleOrderShortDto> existingOrders = ViewParams.Get<IList<SaleOrderShortDto>>("InputModel");
			Items = new ObservableRangeCollection<SaleOrderShortDto>(existingOrders);
			// FirstOrDefault leaves the selection null when the list is empty.
			SelectedItem = Items.FirstOrDefault();
		}
		return true;
	}

	private void OpenDocument(SaleOrderShortDto obj)
	{
		// Uses the command argument when one is given; otherwise it uses the current selection.
		SaleOrderShortDto saleOrderShortDto = obj ?? SelectedItem;
		if (saleOrderShortDto != null)
		{
			// Navigation is started and not awaited, so the command returns at once.
			_transactionNavigationHelper.OpenTransaction(saleOrderShortDto.BusinessObjectType, saleOrderShortDto.Id).Forget();
		}
	}
}
