/*
 * Client for the e-commerce shipping schedule: each method gets or posts to one endpoint named
 * after itself on an HttpApiClient rooted at the segments set in the constructor. Most replies are
 * unwrapped from a list or returned as a Stream. Ship-order ids are mostly wrapped in IdsModel
 * before posting. Counters and search take their cancellation token from the filter, and rate
 * requests take an optional token source. The one method with its own logic, the carrier-level
 * CancelShipment, calls the per-order CancelShipment overload for each id and folds every reply
 * into one result.
 */
using OMS.Core.Base;
using Flurl.Http;
using OMS.ECommerce.Models;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.ECommerce.Models.EcommerceShippingSchedule.Filters;
using OMS.ECommerce.Models.EcommerceShippingSchedule.Params;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.EcommerceShippingSchedule.Packaging;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.EcommerceShippingSchedule;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.DataSources.Ecommerce.FedExInternational;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Remote.Services.ECommerce
{
    public class EcommerceShippingScheduleService : ISearchService<EcommerceShippingScheduleItemDto, EcommerceShippingScheduleFilter>
    {
        private readonly HttpApiClient _httpClient;

        public EcommerceShippingScheduleService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("ECommerce", "ECommerceShippingSchedule");
        }

        /// <summary>
        /// filter must not be null, since it is read for its counter token. When
        /// GetCounterCancellationToken returns null, the request runs with CancellationToken.None
        /// and cannot be cancelled from here.
        /// </summary>
        public async Task<EcommerceShippingScheduleCounters> LoadCounters(EcommerceShippingScheduleFilter filter) =>
            await _httpClient.Post<EcommerceShippingScheduleFilter, EcommerceShippingScheduleCounters>(nameof(LoadCounters), filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);

        /// <summary>
        /// A failed search throws to the caller like the other calls: this HttpApiClient has no
        /// withException (no-exception) path.
        /// </summary>
        public async Task<IList<EcommerceShippingScheduleItemDto>> Search(EcommerceShippingScheduleFilter filter) =>
            (await _httpClient.PostList<EcommerceShippingScheduleFilter, EcommerceShippingScheduleItemDto>(nameof(Search), filter, cancellationToken: filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();

        /// <summary>
        /// The ids list is placed in IdsModel by reference, without a copy, and the reply's list is
        /// copied with ToList.
        /// </summary>
        public async Task<IList<ECommerceShippingScheduleSendToPickItemDto>> LoadSendToPickInfo(IList<long> shipOrderIds) =>
            (await _httpClient.PostList<IdsModel, ECommerceShippingScheduleSendToPickItemDto>(nameof(LoadSendToPickInfo), new IdsModel { Ids = shipOrderIds })).List.ToList();

        public async Task<SendToStampShipOrderResult> SendToPick(ECommerceShippingScheduleSendToPickRequestModel model) =>
            await _httpClient.Post<ECommerceShippingScheduleSendToPickRequestModel, SendToStampShipOrderResult>(nameof(SendToPick), model);

        /// <summary>
        /// Unlike most list calls here, a null reply from the client gives an empty list through ?.
        /// and ?? []. With no token source, the call runs under CancellationToken.None.
        /// </summary>
        public async Task<IList<LabelIntegrationGetRatesModel>> GetRates(
            ECommerceShippingScheduleSendToPickItemRequestModel model,
            CancellationTokenSource cancellationTokenSource = null) =>
                (await _httpClient.PostList<ECommerceShippingScheduleSendToPickItemRequestModel, LabelIntegrationGetRatesModel>(
                    nameof(GetRates),
                    model,
                    cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None))?.List.ToList()
                ?? [];

        /// <summary>
        /// Posts the list itself as the body, without an IdsModel wrapper, and returns the
        /// addresses copied with ToList.
        /// </summary>
        public async Task<IList<OrderAddressDto>> ValidateAddress(IList<ECommerceLtlValidateAddressModel> models) =>
            (await _httpClient.PostList<IList<ECommerceLtlValidateAddressModel>, OrderAddressDto>(nameof(ValidateAddress), models)).List.ToList();

        public async Task<Stream> GenerateTestLabel(CarrierType carrierType) =>
            await _httpClient.GetStream(nameof(GenerateTestLabel), new { carrierType });

        /// <summary>
        /// Posts the same request model type as SendToPick to a separate endpoint and returns only
        /// a success flag instead of a SendToStampShipOrderResult.
        /// </summary>
        public async Task<bool> SaveSendToPickData(ECommerceShippingScheduleSendToPickRequestModel model) => await _httpClient.Post<ECommerceShippingScheduleSendToPickRequestModel, bool>(nameof(SaveSendToPickData), model);

        /// <summary>
        /// serviceId and packageType are nullable and passed through unchanged, so a carrier can be
        /// sent with no service or package type.
        /// </summary>
        public async Task<bool> AssignCarrierAndService(IList<long> shipOrderIds, long carrierId, long? serviceId, int? packageType) =>
            await _httpClient.Post<ECommerceShippingScheduleAssignCarrierModel, bool>(nameof(AssignCarrierAndService), new ECommerceShippingScheduleAssignCarrierModel
            {
                Ids = shipOrderIds,
                CarrierId = carrierId,
                ServiceId = serviceId,
                PackageType = packageType
            });

        public async Task<bool> UnassignCarrierAndService(IList<long> shipOrderIds) =>
            await _httpClient.Post<IdsModel, bool>(nameof(UnassignCarrierAndService), new IdsModel { Ids = shipOrderIds });

        /// <summary>
        /// One package object goes with the whole id list, and splitByRules is sent under the name
        /// SplitByPackagingRules.
        /// </summary>
        public async Task<bool> AssignPackage(IList<long> shipOrderIds, PackageItemDto package, bool splitByRules) =>
            await _httpClient.Post<ECommerceShippingScheduleAssignPackageModel, bool>(nameof(AssignPackage), new ECommerceShippingScheduleAssignPackageModel
            {
                Ids = shipOrderIds,
                Package = package,
                SplitByPackagingRules = splitByRules,
            });

        /// <summary>
        /// When the client returns null this gives null rather than an empty list, and the reply's
        /// List is returned without a copy.
        /// </summary>
        public async Task<IList<ECommerceSendToPickPackageDto>> CreatePackagesByCbmCommand(CreatePackagesByCBMDto model) =>
            (await _httpClient.PostList<CreatePackagesByCBMDto, ECommerceSendToPickPackageDto>(nameof(CreatePackagesByCbmCommand), model))?.List;

        public async Task<PackagingInfo> CreatePackagingInfo(long shipOrderId, long packageItemId) =>
            await _httpClient.Get<object, PackagingInfo>(nameof(CreatePackagingInfo), new { shipOrderId, packageItemId });

        /// <summary>
        /// Returns null when either the reply or its List is null, so callers must check before
        /// enumerating.
        /// </summary>
        public async Task<IList<ECommerceTrackingInfoDto>> LoadShipOrderTrackingInfo(IList<long> shipOrderIds) =>
            (await _httpClient.PostList<IdsModel, ECommerceTrackingInfoDto>(nameof(LoadShipOrderTrackingInfo), new IdsModel { Ids = shipOrderIds }))?.List?.ToList();

        /// <summary>
        /// All ids go in one request and a single CancelShipmentResult comes back. The
        /// carrier-level CancelShipment below instead posts once per ship order.
        /// </summary>
        public async Task<CancelShipmentResult> BulkCancelShipmentsByShipOrders(IList<long> shipOrderIds) =>
            await _httpClient.Post<IdsModel, CancelShipmentResult>(nameof(BulkCancelShipmentsByShipOrders), new IdsModel { Ids = shipOrderIds });

        /// <summary>
        /// Cancels the carrier's shipment with the tracking number for each ship order; each ship
        /// order gives an entry with its message: the server's error, or that it was cancelled.
        /// </summary>
        public async Task<CarrierCancelShipmentResult> CancelShipment(CarrierType carrierType, string trackingNumber, IList<long> shipOrderIds)
        {
            // One result for the whole batch; entries are added to its CarrierTrackingNumbers as
            // each ship order is handled.
            var result = new CarrierCancelShipmentResult { CarrierType = carrierType };

            // A null id list is treated as empty, which gives a result with only CarrierType set
            // and no entries added. Orders are cancelled one at a time in list order, each awaited
            // before the next starts.
            foreach (var shipOrderId in shipOrderIds ?? new List<long>())
            {
                var cancel = await CancelShipment(shipOrderId, trackingNumber);

                // Only an explicit IsSuccess of false counts as failure; a null reply or a true
                // one goes to the else branch. For ids [5, 7] where 5 fails and 7's call returns
                // null, the result holds 5's ErrorTrackingNumbers entries followed by a cancelled
                // entry for 7.
                if (cancel?.IsSuccess == false)
                {
                    result.CarrierTrackingNumbers.AddRange(cancel.ErrorTrackingNumbers);
                }
                else
                {
                    // Each order that is not a failure adds its own entry, so three such orders
                    // give three entries that all name the same tracking number.
                    result.CarrierTrackingNumbers.Add(new CancelShipmentResultCarrierTrackingNumbers
                    {
                        CarrierType = carrierType,
                        TrackingNumbers = new List<string> { trackingNumber },
                        Message = $"Shipment {trackingNumber} cancelled."
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Per-order call used by the loop above; the tracking number and ship order id go together
        /// in one model.
        /// </summary>
        public async Task<CancelShipmentResult> CancelShipment(long shipOrderId, string trackingNumber) =>
            await _httpClient.Post<ECommerceCancelShipmentModel, CancelShipmentResult>(nameof(CancelShipment), new ECommerceCancelShipmentModel { TrackingNumber = trackingNumber, ShipOrderId = shipOrderId });

        /// <summary>
        /// Takes order ids rather than ship-order ids, though they go in the same IdsModel wrapper.
        /// </summary>
        public async Task<IList<ECommerceOrderPackageCalculationInfoDto>> LoadOrderPackagesCalculationInfo(IList<long> orderIds) =>
            (await _httpClient.PostList<IdsModel, ECommerceOrderPackageCalculationInfoDto>(nameof(LoadOrderPackagesCalculationInfo), new IdsModel { Ids = orderIds })).List.ToList();

        /// <summary>
        /// Returns GetAdditionalDataIntegrationResultModel, the same type as
        /// GetAdditionalDataIntegration below. GetAdditionalDataIntegrationResult instead posts a
        /// GetAdditionalDataIntegrationModel and returns a different type.
        /// </summary>
        public async Task<GetAdditionalDataIntegrationResultModel> LoadAdditionalData(ECommerceShippingScheduleSendToPickItemRequestModel model) =>
            await _httpClient.Post<ECommerceShippingScheduleSendToPickItemRequestModel, GetAdditionalDataIntegrationResultModel>(nameof(LoadAdditionalData), model);

        public async Task<GetAdditionalDataIntegrationResultModel> GetAdditionalDataIntegration(AdditionalEcommerceShippingRuleFilterDto filter) =>
            await _httpClient.Post<AdditionalEcommerceShippingRuleFilterDto, GetAdditionalDataIntegrationResultModel>(nameof(GetAdditionalDataIntegration), filter);

        public async Task<GetAdditionalDataIntegrationResult> GetAdditionalDataIntegrationResult(GetAdditionalDataIntegrationModel model) =>
            await _httpClient.Post<GetAdditionalDataIntegrationModel, GetAdditionalDataIntegrationResult>(nameof(GetAdditionalDataIntegrationResult), model);

        /// <summary>
        /// A null warehouseId is passed into IdModel unchanged.
        /// </summary>
        public async Task<bool> PurchasePostageStamps(long? warehouseId) =>
            await _httpClient.Post<IdModel, bool>(nameof(PurchasePostageStamps), new IdModel(warehouseId));

        /// <summary>
        /// The report filter is posted as the body and the reply comes back as a Stream. The
        /// by-delivery-status report below differs only in its endpoint name.
        /// </summary>
        public async Task<Stream> CreateShippingScheduleListExcelReport(ReportFilter<EcommerceShippingScheduleFilter> filter) =>
            await _httpClient.PostStream(nameof(CreateShippingScheduleListExcelReport), filter);

        public async Task<Stream> CreateShippingScheduleListByDeliveryStatusExcelReport(ReportFilter<EcommerceShippingScheduleFilter> filter) =>
            await _httpClient.PostStream(nameof(CreateShippingScheduleListByDeliveryStatusExcelReport), filter);

        /// <summary>
        /// The rows are copied with ToList, and a null reply or List throws here, unlike the
        /// tracking-info and save-result calls, which return null.
        /// </summary>
        public async Task<IList<FedExInternationalDataSourceRow>> LoadInternationalShipmentDataSource(IList<long> shipOrderIds) =>
            (await _httpClient.PostList<IdsModel, FedExInternationalDataSourceRow>(nameof(LoadInternationalShipmentDataSource), new IdsModel { Ids = shipOrderIds })).List.ToList();

        /// <summary>
        /// Clears the total weight assigned to the ship orders; true when the server cleared it.
        /// </summary>
        public async Task<bool> UnassignShipOrderTotalWeight(IEnumerable<long> shipOrderIds) =>
            await _httpClient.Post<IdsModel, bool>(nameof(UnassignShipOrderTotalWeight), new IdsModel { Ids = shipOrderIds.ToList() });

        /// <summary>
        /// Ships the ship orders; the label is saved unless skipSavingLabel is set, and printed
        /// without the packing slip when printWithoutPackingSlip is set.
        /// </summary>
        public async Task<bool> ShipExecute(IEnumerable<long> shipOrderIds, bool skipSavingLabel = false, bool printWithoutPackingSlip = false) =>
            await _httpClient.Post<object, bool>(nameof(ShipExecute), new { ids = shipOrderIds.ToList(), skipSavingLabel, printWithoutPackingSlip });

        /// <summary>
        /// The save results of the ship orders, with the errors that kept them from shipping.
        /// </summary>
        public async Task<IList<ShipOrderSaveResult>> GetSaveResults(IList<long> shipOrderIds) =>
            (await _httpClient.PostList<IdsModel, ShipOrderSaveResult>(nameof(GetSaveResults), new IdsModel { Ids = shipOrderIds }))?.List?.ToList();
    }
}
