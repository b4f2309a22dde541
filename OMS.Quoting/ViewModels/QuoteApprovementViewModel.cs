/*
 * Backs a dialog where a user accepts or rejects a vendor quote and decides what happens to the
 * related quotes. InitViewParamsInternal stores the navigation input, which InitializeInternal
 * uses to set the visible options and seed defaults. Choosing ApproveVendorQuoteType then drives
 * Status, KeepRelatedQuotesOpen and whether Reason is required. Picking a reject reason from the
 * paged search fills Reason with that reason's text. Save closes the window with the edited model
 * as its result, and CanSave also requires Status to be Accepted or Rejected.
 */
using System.Threading.Tasks;

using MireDex.Client.Commands;
using MireDex.Client.Utils;

using OMS.Domain.Models.Filter;
using OMS.Quoting.Models;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuoteRejectReason;
using OMS.Quoting.Navigation.Models;
using OMS.Quoting.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;

namespace OMS.Quoting.ViewModels
{
  public class QuoteApprovementViewModel : EditViewModel<QuoteApprovementModel>
  {
    private readonly QuotingService _quotingService;
    private QuoteApprovementNavigationModel _quoteApprovementNavigationModel;
    private bool _canShowApproveQuoteResultType;
    private bool _canShowOtherQuotesStatus;
    
    private QuoteRejectReasonDto _rejectReason;
    
    private ObservableRangeCollection<QuoteRejectReasonDto> _rejectReasons;
    
    private bool _canKeepOpenVendorQuotes;

    public QuoteApprovementViewModel(IValidationManager validationManager, ViewParams viewParams,
      NavigationManager navigationManager, Messenger messenger, QuotingService quotingService) 
      : base(validationManager, viewParams, navigationManager, messenger)
    {
      _quotingService = quotingService;
    }

    public AsyncDelegateCommand<SearchFilterModel>? SearchRejectReasonsByNameCommand
      => GetAsyncCommand(() => SearchRejectReasonsByNameCommand, SearchRejectReasonsByName);

    public ApproveTenderOrderResultType ApproveQuoteRequestResultType
    {
      get => Model.ApproveQuoteRequestResult;
      set => SetProperty(() => ApproveQuoteRequestResultType, () => Model.ApproveQuoteRequestResult, Model, value);
    }

    public VendorQuoteStatus Status
    {
      get => Model.Status;
      set => SetProperty(() => Status, () => Model.Status, Model, value);
    }

    public ApproveVendorQuoteType ApproveVendorQuoteType
    {
      get => Model.ApproveVendorQuoteType;
      set
      {
        // The follow-up steps run only when SetProperty reports a change. KeepOpenAnotherQuotes
        // keeps related quotes open, clears Reason and leaves Status alone; CloseAnotherQuotes
        // marks this quote Accepted; any other choice marks it Rejected.
        if(SetProperty(() => ApproveVendorQuoteType, () => Model.ApproveVendorQuoteType, Model, value))
        {
          // IsReasonRequired depends on this value, so the view and the Reason rule are refreshed
          // before Reason is touched.
          RaisePropertyChanged(() => IsReasonRequired);
          Validate(() => Reason);
          if (ApproveVendorQuoteType == ApproveVendorQuoteType.KeepOpenAnotherQuotes)
          {
            Model.KeepRelatedQuotesOpen = true;
            Reason = null;
            return;
          }
          else
          {
            Model.KeepRelatedQuotesOpen = false;
          }

          if (ApproveVendorQuoteType == ApproveVendorQuoteType.CloseAnotherQuotes)
          {
            Status = VendorQuoteStatus.Accepted;
          }
          else
          {
            Status = VendorQuoteStatus.Rejected;
          }
        }          
      }
    }

    /// <summary>
    /// Required only while IsReasonRequired is true; the 500-character cap applies either way.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(IsReasonRequired))]
    [StringLengthRule(500, Order = 1)]
    public string? Reason
    {
      get => Model.Reason;
      set => SetProperty(() => Reason, () => Model.Reason, Model, value);
    }

    public bool CanShowApproveQuoteResultType
    {
      get => _canShowApproveQuoteResultType;
      set => SetProperty(() => CanShowApproveQuoteResultType, ref _canShowApproveQuoteResultType, value);
    }

    public bool CanKeepOpenVendorQuotes
    {
      get => _canKeepOpenVendorQuotes;
      set => SetProperty(() => CanKeepOpenVendorQuotes, ref _canKeepOpenVendorQuotes, value);
    }

    public bool CanShowOtherQuotesStatus
    {
      get => _canShowOtherQuotesStatus;
      set => SetProperty(() => CanShowOtherQuotesStatus, ref _canShowOtherQuotesStatus, value);
    }

    /// <summary>
    /// Example: with other quotes' status shown and CloseAnotherQuotes chosen, a reason is
    /// required; with KeepOpenAnotherQuotes it is not.
    /// </summary>
    public bool IsReasonRequired => CanShowOtherQuotesStatus && ApproveVendorQuoteType != ApproveVendorQuoteType.KeepOpenAnotherQuotes;
    
    public QuoteRejectReasonDto? RejectReason
    {
      get => _rejectReason;
      set
      {
        if (SetProperty(() => RejectReason, ref _rejectReason, value))
        {
          UpdateReason();
        }
      }
    }
    
    public ObservableRangeCollection<QuoteRejectReasonDto>? RejectReasons
    {
      get => _rejectReasons;
      set => SetProperty(() => RejectReasons, ref _rejectReasons, value);
    }

    protected override void InitViewParamsInternal()
    {
      // The navigation model kept here is what InitializeInternal reads its flags from.
      _quoteApprovementNavigationModel = ViewParams.Get<QuoteApprovementNavigationModel>(
        "InputParameter");
    }

    protected override async Task<bool> InitializeInternal()
    {
      await base.InitializeInternal();
  
      ApproveQuoteRequestResultType = ApproveTenderOrderResultType.QuoteSelectedForOrder;
      CanShowApproveQuoteResultType = _quoteApprovementNavigationModel.CanShowApproveQuoteResultType;
      CanShowOtherQuotesStatus = _quoteApprovementNavigationModel.CanShowOtherQuotesStatus;
      CanKeepOpenVendorQuotes = _quoteApprovementNavigationModel.IsPartialVendorQuote;
      // Status is set before ApproveVendorQuoteType so that it holds Accepted even when the next
      // assignment does not change the type and the setter skips its branch.
      Status = VendorQuoteStatus.Accepted;
      // Partial vendor quotes default to keeping the other quotes open. Otherwise the default
      // closes them, which through the setter makes this quote Accepted.
      ApproveVendorQuoteType = CanKeepOpenVendorQuotes ? ApproveVendorQuoteType.KeepOpenAnotherQuotes : ApproveVendorQuoteType.CloseAnotherQuotes;
      return true;
    }

    protected override Task<bool> Save(BaseChildControl window)
    {
      // No service call is made here; the model is handed back as the window result with IsCancel
      // false.
      NavigationManager.CloseWindow(window, new() { IsCancel = false, Result = Model });
      return Task.FromResult(true);
    }

    protected override bool CanSave(BaseChildControl window)
    {
      return base.CanSave(window) && (Status == VendorQuoteStatus.Accepted || Status == VendorQuoteStatus.Rejected);
    }

    /// <summary>
    /// Supports paging: a filter with Skip 0 starts a fresh list, and a later page is appended to
    /// the current one. The result tells the caller whether this page returned any reasons.
    /// </summary>
    private async Task<bool> SearchRejectReasonsByName(SearchFilterModel filter)
    {
      var query = await _quotingService.Search(filter);

      var reasonCodes = query.ToList();
      
      if (filter.Skip == 0)
      {
        RejectReasons = new ObservableRangeCollection<QuoteRejectReasonDto>(reasonCodes);
      }
      else
      {
        RejectReasons.AddRange(reasonCodes);
      }
      
      return reasonCodes.Any();
    }
    
    /// <summary>
    /// Copies the chosen reason into Reason as its name, a colon, a line break, then its
    /// description. For a reason named Price with the description Too high, this gives "Price:", a
    /// newline, then "Too high". Clearing the selection leaves Reason unchanged.
    /// </summary>
    private void UpdateReason()
    {
      if(RejectReason is not null)      
        Reason = $"{RejectReason.Name}:\n{RejectReason.Description}";
    }
  }
}
