/*
 * A dialog for choosing the sales representative on a point-of-sale order, or for confirming with
 * none. The current rep and a flag that makes the choice optional come from view params. Searching
 * fills a paged list of reps. Saving returns the chosen rep, or an empty DTO when none is chosen,
 * while cancel returns null.
 */
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleOverwriteSalesRepDialogViewModel : EditViewModel
{
    #region Commands

    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);
    public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchRepByNameCommand, SearchRepByName);

    #endregion

    private readonly SalesRepresentativeService _salesRepresentativeService;

    private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
    private SalesRepresentativeDto _salesRep;
    private bool _notNeedSalesRep;

    public PointOfSaleOverwriteSalesRepDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, SalesRepresentativeService salesRepresentativeService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _salesRepresentativeService = salesRepresentativeService;
    }

    public ObservableRangeCollection<SalesRepresentativeDto> SalesRepresentatives { get => _salesRepresentatives; set { _salesRepresentatives = value; RaisePropertyChanged(nameof(SalesRepresentatives)); } }

    /// <summary>
    /// The required rule is switched off while NotNeedSalesRep is true, so a missing rep then
    /// raises no validation error.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotNeedSalesRep))]
    public SalesRepresentativeDto SalesRep { get => _salesRep; set => SetProperty(() => SalesRep, ref _salesRep, value); }

    public bool NotNeedSalesRep => _notNeedSalesRep;

    protected override void InitViewParamsInternal()
    {
        // Assigned through the backing field, which bypasses the SalesRep setter during
        // initialization.
        if (ViewParams.HasValue<SalesRepresentativeDto>("InputModel")) _salesRep = ViewParams.Get<SalesRepresentativeDto>("InputModel");
        if (ViewParams.HasValue<bool>("InputParameter")) _notNeedSalesRep = ViewParams.Get<bool>("InputParameter");
    }

    /// <summary>
    /// A filter with Skip 0 starts a fresh list, and later pages are appended; the return value
    /// reports whether this page had any results.
    /// </summary>
    private async Task<bool> SearchRepByName(SearchFilterModel filter)
    {
        IList<SalesRepresentativeDto> result = await _salesRepresentativeService.Search(filter.GetNameFilter(), false);
        if (filter.Skip == 0) SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(result);
        else SalesRepresentatives.AddRange(result);
        return result.Any();
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    private bool CanSaveDialog(BaseDialogContent dialog)
    {
        // Save is enabled only when validation has no errors, which means a rep must be selected
        // unless NotNeedSalesRep is set.
        return !HasErrors;
    }

    private void SaveDialog(BaseDialogContent dialog)
    {
        // With no rep chosen, an empty DTO is returned, which differs from the null result a
        // cancel produces.
        var result = SalesRep ?? new SalesRepresentativeDto();
        
        dialog?.DialogContainer.SetResult(result);
    }
}
