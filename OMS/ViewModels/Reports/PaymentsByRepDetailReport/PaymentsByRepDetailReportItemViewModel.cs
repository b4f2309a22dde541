/*
 * Wraps one payment row of the detail report for display. Most properties read straight through to
 * the wrapped model. Selection is kept in a local field, while the received flag is written back
 * into the model, and each change raises a property notification.
 */
using MireDex.Client.ViewModels;
using OMS.Core.Base;
using OMS.Models.Shared.Reports.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.PaymentsByRepDetailReport;

public class PaymentsByRepDetailReportItemViewModel : NotificationObject<CustomerSalesRepDetailPaymentsListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
	private bool _selected;
	private WeakReferenceEx<PaymentsByRepDetailReportViewModel> _parentViewModel;

	/// <summary>
	/// Returns null until a parent has been assigned, because the field starts null and the getter
	/// reads it null-conditionally.
	/// </summary>
	public PaymentsByRepDetailReportViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new(value); }

    public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }
    public DateTime? Date => Model.Date;
    public string PaymentNumber => Model.PaymentNumber;

    public decimal Amount => Model.Amount;
	public string CustomerName => Model.CustomerName;
	public string SalesRepName => Model.SalesRepName;
	public string WarehouseName => Model.WarehouseName;
	public ApplicationType ApplicationType => Model.ApplicationType;
	public bool Received => Model.Received;
	public bool Selected => _selected;

	public void SetSelection(bool value)
	{
        _selected = value;
        RaisePropertyChanged(() => Selected);
	}

	/// <summary>
	/// The interface setter goes through SetSelection, so a selection made through the interface
	/// also raises the Selected notification.
	/// </summary>
	bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

	/// <summary>
	/// Writes the flag into the wrapped model object itself rather than a local field, so the row's
	/// data carries the change.
	/// </summary>
	public void SetReceived()
	{
		Model.Received = true;
        RaisePropertyChanged(() => Received);
	}

	public void SetNotReceived()
	{
        Model.Received = false;
        RaisePropertyChanged(() => Received);
	}   
}
