/*
 * Holds the open, loading, error and detail state of a card that shows an order's hold details.
 * Callers call BeginLoading when a fetch starts and ShowDetail with its result. ShowDetail treats
 * a null result as an error, and both methods open the card.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.SaleOrder.Restriction;
using System.Windows;
using System.Windows.Input;

namespace OMS.ViewModels.Customer.HoldDetailPanel;

public class HoldDetailCardViewModel : NotificationObject
{
	private bool _isHoldCardOpen;

	private bool _isLoading;

	private bool _isError;

	private OrderHoldDetailDto? _holdDetail;

	public DelegateCommand CloseHoldCardCommand => GetCommand(() => CloseHoldCardCommand, delegate
	{
		IsHoldCardOpen = false;
	});

	public bool IsHoldCardOpen { get => _isHoldCardOpen; set => SetProperty(ref _isHoldCardOpen, value); }

	public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }

	public bool IsError { get => _isError; set => SetProperty(ref _isError, value); }

	public OrderHoldDetailDto? HoldDetail { get => _holdDetail; set => SetProperty(ref _holdDetail, value); }

	/// <summary>
	/// Override is never offered here: the button stays hidden and no command is bound.
	/// </summary>
	public bool HoldOverrideVisible => false;

	public ICommand? OverrideFromHoldCommand => null;

	public void BeginLoading()
	{
		// Clears the previous detail so it does not show while the new one loads.
		this.HoldDetail = null;
		IsError = false;
		IsLoading = true;
		IsHoldCardOpen = true;
	}

	public void ShowDetail(OrderHoldDetailDto? detail)
	{
		this.HoldDetail = detail;
		IsError = detail == null;
		IsLoading = false;
		IsHoldCardOpen = true;
	}
}
