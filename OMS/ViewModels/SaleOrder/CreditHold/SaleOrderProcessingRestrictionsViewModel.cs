/*
 * Loads and shows the processing restrictions of a sale order, together with its approvals wrapped
 * as display rows. The order id and an optional ship order id come from the view parameters.
 * Initialization fetches the restrictions only for a positive order id, and the blocking subset is
 * recomputed from them on each read. CloseCommand closes the window without a result.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Remote.Services.Orders.SaleOrder;
using MireDex.Client.Commands;
using System.Linq.Expressions;
using OMS.Resources;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerAccountVerification.Models;

namespace OMS.ViewModels.SaleOrder.CreditHold;

public partial class SaleOrderProcessingRestrictionsViewModel : EditViewModel<SaleOrderProcessingRestrictionsDto>
{
    private readonly SaleOrderCreditHoldService _saleOrderCreditHoldService;

    public IList<CustomerAccountVerificationApprovalRow> ApprovalRows { get; private set; } = new List<CustomerAccountVerificationApprovalRow>();

    private SaleOrderProcessingRestrictionsDto? _restrictions;

    public const string ShipOrderIdKey = "SaleOrderProcessingRestrictions.ShipOrderId";

    private long? _saleOrderId;

    private long? _shipOrderId;

    public SaleOrderProcessingRestrictionsViewModel(
        SaleOrderCreditHoldService saleOrderCreditHoldService,
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _saleOrderCreditHoldService = saleOrderCreditHoldService;
    }

    #region Commands

    public DelegateCommand CloseCommand =>
        GetCommand<DelegateCommand, BaseChildControl>(
            () => CloseCommand,
            window => NavigationManager.CloseWindow(window, new CloseParameter()),
            null);

    #endregion

    public SaleOrderProcessingRestrictionsDto? Restrictions => _restrictions;

    public bool HasApprovals => ApprovalRows.Count > 0;

    /// <summary>
    /// The restrictions of the loaded order that block processing; empty before loading.
    /// </summary>
    public IList<SaleOrderProcessingRestrictionDto> BlockingRestrictions =>
        _restrictions?.Restrictions?.Where(x => x.IsBlocking).ToList() ?? new List<SaleOrderProcessingRestrictionDto>();

    /// <summary>
    /// BlockingRestrictions builds a new filtered list on every read, so each check filters again.
    /// </summary>
    public bool HasBlockingRestrictions => BlockingRestrictions.Count > 0;

    protected override void InitViewParamsInternal()
    {
        _saleOrderId = ViewParams.Get<long?>(ViewParamsDefaultKeys.Id);

        // The ship order id is read only when its key has a value, and the entry is then set to
        // null so the value is taken once and not carried into a later read of the same
        // parameters.
        _shipOrderId = ViewParams.HasValue<long?>(ShipOrderIdKey)
            ? ViewParams.Get<long?>(ShipOrderIdKey)
            : null;

        ViewParams[ShipOrderIdKey] = null;
    }

    protected override async Task<bool> InitializeInternal()
    {
        // A null, zero or negative id skips loading, leaving Restrictions null and no approval
        // rows.
        if (_saleOrderId.HasValue && _saleOrderId.Value > 0)
        {
            _restrictions = await _saleOrderCreditHoldService.LoadProcessingRestrictions(_saleOrderId.Value);

            if (_restrictions != null)
            {
                // When the service returns no approvals, an empty list replaces them, so the rows
                // below can be built without a null check on the list.
                _restrictions.Approvals ??= [];
            }

            // Each approval becomes one row; when nothing was loaded the rows stay empty and
            // HasApprovals is false.
            ApprovalRows = _restrictions?.Approvals
                .Select(x => new CustomerAccountVerificationApprovalRow(x))
                .ToList() ?? [];
        }

        return await base.InitializeInternal();
    }
}
