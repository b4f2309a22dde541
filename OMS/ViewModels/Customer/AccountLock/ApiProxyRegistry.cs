using System;
using System.Threading;
using System.Threading.Tasks;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Hold.AccountLock;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.ViewModels.Customer.AccountLock.Enums;

namespace OMS.ViewModels.Customer.AccountLock
{
    /// <summary>
    /// The server calls the order editors' account-lock flows go through, grouped by what they
    /// reach: the orders, the customer account locks and the follow-up requests.
    /// </summary>
    public class ApiProxyRegistry
    {
        public ApiProxyRegistry(ShipOrderService shipOrderService, AccountLockService accountLockService, FollowUpRequestService followUpRequestService)
        {
            OrdersRetrievalProxyV2 = new OrdersRetrievalProxy(shipOrderService);
            CustomerAccountLockProxy = new CustomerAccountLockProxy(accountLockService);
            FollowUpRequestsProxy = new FollowUpRequestsProxy(followUpRequestService);
        }

        public OrdersRetrievalProxy OrdersRetrievalProxyV2 { get; }

        public CustomerAccountLockProxy CustomerAccountLockProxy { get; }

        public FollowUpRequestsProxy FollowUpRequestsProxy { get; }
    }

    /// <summary>
    /// A server answer: its body (also read as its result); HasBody is false when none came.
    /// </summary>
    public class ApiProxyResponse<T>
    {
        public ApiProxyResponse(T body)
        {
            Body = body;
        }

        public T Body { get; }

        public T Result => Body;

        public bool HasBody => Body != null;
    }

    /// <summary>
    /// Order calls by order number (the ship orders).
    /// </summary>
    public class OrdersRetrievalProxy
    {
        private readonly ShipOrderService _shipOrderService;

        public OrdersRetrievalProxy(ShipOrderService shipOrderService)
        {
            _shipOrderService = shipOrderService;
        }

        public async Task<ApiProxyResponse<PastDueOrderValidationDetailsDto>> GetPastDueOrderValidationDetails(string orderNumber)
        {
            return new ApiProxyResponse<PastDueOrderValidationDetailsDto>(await _shipOrderService.GetPastDueOrderValidationDetails(orderNumber));
        }

        public async Task<ApiProxyResponse<OrderShippingOverrideResult>> OverrideOrderShippingAccountLockAsync(string orderNumber,
            OrderShippingOverrideRequest request, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return new ApiProxyResponse<OrderShippingOverrideResult>(await _shipOrderService.OverrideOrderShippingAccountLock(orderNumber, request));
        }
    }

    /// <summary>
    /// Customer account lock calls.
    /// </summary>
    public class CustomerAccountLockProxy
    {
        private readonly AccountLockService _accountLockService;

        public CustomerAccountLockProxy(AccountLockService accountLockService)
        {
            _accountLockService = accountLockService;
        }

        public Task<CustomerAccountLockVersionDto> GetActiveVersionAsync(long customerId, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return _accountLockService.GetActiveVersion(customerId);
        }

        /// <summary>
        /// Overrides the account lock of the order with this reference; the override is made by the
        /// signed-in user when the model names no user.
        /// </summary>
        public async Task<ShippingOverrideProxyResult> OverrideShippingAsync(string orderReference, ShippingOverrideModel model,
            SecurityManager securityManager, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            model.OrderReference ??= orderReference;
            model.UserId ??= securityManager?.CurrentUser?.Id;

            var result = await _accountLockService.OverrideShippingByOrder(model);
            return new ShippingOverrideProxyResult
            {
                Success = result?.Success == true,
                Decision = result == null ? ShippingOverrideDecision.None : (ShippingOverrideDecision)result.Decision,
                Message = result?.Message
            };
        }
    }

    /// <summary>
    /// The answer to an account-lock shipping override.
    /// </summary>
    public class ShippingOverrideProxyResult
    {
        public bool Success { get; set; }

        public ShippingOverrideDecision Decision { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Follow-up request calls.
    /// </summary>
    public class FollowUpRequestsProxy
    {
        private readonly FollowUpRequestService _followUpRequestService;

        public FollowUpRequestsProxy(FollowUpRequestService followUpRequestService)
        {
            _followUpRequestService = followUpRequestService;
        }

        public async Task<ApiProxyResponse<FollowUpRequestDto>> GetByIdAsync(Guid id, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return new ApiProxyResponse<FollowUpRequestDto>(await _followUpRequestService.GetById(id));
        }
    }
}
