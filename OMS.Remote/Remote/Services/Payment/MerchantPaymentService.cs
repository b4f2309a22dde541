/*
 * Sends merchant card-payment operations and lookups to the server through an HttpApiClient,
 * making one request per method to the endpoint named in the call. The constructor sets the
 * client's root segment to "MerchantPayment" before any request is made, so each method supplies
 * only its endpoint name. PayByCustomer and RefundByCustomer are the only methods that check
 * IOfflineManager. While offline they store the save model in a local
 * SaleOrderMerchantDetailEntity inside a repository transaction, then answer from the card
 * device's own result instead of calling the server. Every other method goes to the server
 * regardless of offline state.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Payment
{
    public class MerchantPaymentService
    {
        private readonly HttpApiClient _httpClient;

        /// <summary>
        /// Used only by the offline branches of PayByCustomer and RefundByCustomer, together with
        /// the repository factory below.
        /// </summary>
        private readonly IOfflineManager _offlineManager;
        private readonly IRepositoryFactory _repositoryFactory;

        public MerchantPaymentService(HttpApiClient httpClient, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory)
        {
            _httpClient = httpClient;
            // The root segment is set once, on the client passed in, before any request method can
            // run, so later calls such as "PayByCustomer" need only the endpoint name.
            _httpClient.SetRootSegments("MerchantPayment");
            _offlineManager = offlineManager;
            _repositoryFactory = repositoryFactory;
        }

        public async Task<ReceivePaymentMerchantModel> LoadPaymentMerchantInfo(long id)
        {
            // The id is wrapped in an anonymous object with a single property named id, and that
            // object is the request payload for this GET.
            return await _httpClient.Get<object, ReceivePaymentMerchantModel>("LoadPaymentMerchantInfo", new
            {
                id
            });
        }

        public async Task<MerchantOperationResult> PayByCustomer(MerchantPaymentSaveModel model)
        {
            // While offline nothing is sent to the server: the outcome already held in
            // model.DeviceOperationResult is stored locally and returned, so that property must be
            // non-null here because its fields are read without a check.
            if (_offlineManager.IsOffline)
            {
                // The factory hands back a transaction provider and the merchant-detail repository
                // together in one disposable holder, which the using block disposes even after the
                // early return below.
                using (var result = _repositoryFactory.CreateInstance<ITransactionProvider, ISaleOrderMerchantDetailRepository>(null))
                {
                    var transactionProvider = result.Instance;
                    var repository = result.Instance2;
                    try
                    {
                        // RemoteId is set to 0, SaleOrderKey is null when the model has no
                        // SaleOrderInternalUniqueId, and Name holds the device's auth code; Type
                        // marks this record as a payment.
                        var entity = new SaleOrderMerchantDetailEntity
                        {
                            Name = model.DeviceOperationResult.AuthCode,
                            RemoteId = 0,
                            SaleOrderKey = model.SaleOrderInternalUniqueId?.ToString(),
                            Type = MerchantPaymentType.Payment
                        };
                        // The full save model is handed to the entity through SetJson, in addition
                        // to the four fields set above.
                        entity.SetJson(model);

                        // If SaveInTransaction or CommitTransaction throws, the finally block
                        // still closes the session and the exception reaches the caller, so no
                        // result is returned in that case.
                        transactionProvider.BeginTransaction();
                        await repository.SaveInTransaction(entity);
                        await transactionProvider.CommitTransaction(true);
                    }
                    finally
                    {
                        transactionProvider.CloseSession();
                    }

                    // The reply is assembled without the server: Amount and ProviderType come from
                    // the model, and every other field is copied from the device's result, so it
                    // is only as complete as the device reported.
                    return new MerchantOperationResult
                    {
                        IsSuccess = model.DeviceOperationResult.IsSuccess,
                        TransactionId = model.DeviceOperationResult.TransactionId,
                        TransactionStatus = model.DeviceOperationResult.TransactionStatus,
                        AuthCode = model.DeviceOperationResult.AuthCode,
                        MaskedCardNumber = model.DeviceOperationResult.MaskedCardNumber,
                        CardType = model.DeviceOperationResult.CardType,
                        Name = model.DeviceOperationResult.Name,
                        Amount = model.Amount,
                        UserCanceled = model.DeviceOperationResult.UserCanceled,
                        AccessSettingId = model.DeviceOperationResult.AccessSettingId,
                        ProviderType = model.ProviderType
                    };
                }
            }

            // Online path, taken whenever IsOffline is false: the server's MerchantOperationResult
            // is returned unchanged.
            return await _httpClient.Post<MerchantPaymentSaveModel, MerchantOperationResult>("PayByCustomer", model);
        }

        /// <summary>
        /// Has the server set each log's payment card type from its merchant transaction again.
        /// </summary>
        public async Task<bool> RestoreCardTypes(IList<MerchantLogReportRestoreCardTypeModel> models)
        {
            return await _httpClient.Post<IList<MerchantLogReportRestoreCardTypeModel>, bool>("RestoreCardTypes", models);
        }

        /// <summary>
        /// This method and the others down to SaleAch post straight to the server with no offline
        /// check, unlike PayByCustomer.
        /// </summary>
        public async Task<MerchantOperationResult> ReserveByCustomer(MerchantPaymentSaveModel model)
        {
            return await _httpClient.Post<MerchantPaymentSaveModel, MerchantOperationResult>("ReserveByCustomer", model);
        }

        public async Task<MerchantOperationResult> DeclineByCustomer(MerchantPaymentSaveModel model)
        {
            return await _httpClient.Post<MerchantPaymentSaveModel, MerchantOperationResult>("DeclineByCustomer", model);
        }

        public async Task<MerchantOperationResult> ApproveByCustomer(MerchantPaymentSaveModel model)
        {
            return await _httpClient.Post<MerchantPaymentSaveModel, MerchantOperationResult>("ApproveByCustomer", model);
        }

        public async Task<MerchantOperationResult> ValidateCardByCustomer(ValidateCreditCardModel model)
        {
            return await _httpClient.Post<ValidateCreditCardModel, MerchantOperationResult>("ValidateCardByCustomer", model);
        }

        public async Task<MerchantOperationResult> SaleAch(MerchantPaymentSaveModel model)
        {
            return await _httpClient.Post<MerchantPaymentSaveModel, MerchantOperationResult>("SaleAch", model);
        }

        /// <summary>
        /// The three values travel as named properties of one anonymous object; customerId may be
        /// null.
        /// </summary>
        public async Task<OMS.Models.Shared.Payment.Merchant.Settings.MerchantLastUsedSettingsModel> GetLastUsedSettings(long? customerId, string workstationId, string source)
        {
            return await _httpClient.Get<object, OMS.Models.Shared.Payment.Merchant.Settings.MerchantLastUsedSettingsModel>("GetLastUsedSettings", new
            {
                customerId,
                workstationId,
                source
            });
        }

        /// <summary>
        /// The model and settingType are sent together in one anonymous object, so the payload
        /// carries two named members rather than the model alone.
        /// </summary>
        public async Task<MerchantOperationResult> AutoCharge(OMS.Domain.Models.MerchantPayments.MerchantPaymentInitModel model, string settingType)
        {
            return await _httpClient.Post<object, MerchantOperationResult>("AutoCharge", new
            {
                model,
                settingType
            });
        }

        public async Task<bool> CheckCardValidation(ValidateCreditCardModel model)
        {
            return await _httpClient.Post<ValidateCreditCardModel, bool>("CheckCardValidation", model);
        }

        public async Task<IList<CardMerchantReadinessDto>> GetCardReadiness(IList<long> creditCardIds)
        {
            // Posts the ids as a bare list; GetCardMerchantReadinessAsync below instead names a
            // provider alongside the ids and calls a different endpoint.
            return await _httpClient.Post<IList<long>, IList<CardMerchantReadinessDto>>("GetCardReadiness", creditCardIds);
        }

        public async Task<IList<CardMerchantReadinessDto>> GetCardMerchantReadinessAsync(SupportedMerchantPaymentProvider provider, IEnumerable<long> creditCardIds)
        {
            return await _httpClient.Post<object, IList<CardMerchantReadinessDto>>("GetCardMerchantReadiness", new
            {
                provider,
                creditCardIds
            });
        }

        public async Task<bool> IsCardReadyForAccessSetting(long creditCardId, PaymentProviderType providerType, string accessSettingId)
        {
            // Uses GET like LoadPaymentMerchantInfo, sending the card id, provider type and access
            // setting id as named properties.
            return await _httpClient.Get<object, bool>("IsCardReadyForAccessSetting", new
            {
                creditCardId,
                providerType,
                accessSettingId
            });
        }

        public async Task<MerchantOperationResult> RefundByCustomer(MerchantPaymentSaveModel model)
        {
            // Same offline handling as PayByCustomer, except that the stored entity's Type is
            // MerchantPaymentType.Refund; online it posts to the RefundByCustomer endpoint.
            if (_offlineManager.IsOffline)
            {
                using (var result = _repositoryFactory.CreateInstance<ITransactionProvider, ISaleOrderMerchantDetailRepository>(null))
                {
                    var transactionProvider = result.Instance;
                    var repository = result.Instance2;
                    try
                    {
                        var entity = new SaleOrderMerchantDetailEntity
                        {
                            Name = model.DeviceOperationResult.AuthCode,
                            RemoteId = 0,
                            SaleOrderKey = model.SaleOrderInternalUniqueId?.ToString(),
                            Type = MerchantPaymentType.Refund
                        };
                        entity.SetJson(model);

                        transactionProvider.BeginTransaction();
                        await repository.SaveInTransaction(entity);
                        await transactionProvider.CommitTransaction(true);
                    }
                    finally
                    {
                        transactionProvider.CloseSession();
                    }

                    return new MerchantOperationResult
                    {
                        IsSuccess = model.DeviceOperationResult.IsSuccess,
                        TransactionId = model.DeviceOperationResult.TransactionId,
                        TransactionStatus = model.DeviceOperationResult.TransactionStatus,
                        AuthCode = model.DeviceOperationResult.AuthCode,
                        MaskedCardNumber = model.DeviceOperationResult.MaskedCardNumber,
                        CardType = model.DeviceOperationResult.CardType,
                        Name = model.DeviceOperationResult.Name,
                        Amount = model.Amount,
                        UserCanceled = model.DeviceOperationResult.UserCanceled,
                        AccessSettingId = model.DeviceOperationResult.AccessSettingId,
                        ProviderType = model.ProviderType
                    };
                }
            }

            return await _httpClient.Post<MerchantPaymentSaveModel, MerchantOperationResult>("RefundByCustomer", model);
        }

        public async Task<bool> SaveDeviceLog(MerchantPaymentLogModel model)
        {
            return await _httpClient.Post<MerchantPaymentLogModel, bool>("SaveDeviceLog", model);
        }

        public Task<MerchantOperationPaymentInfo> CreateReceivePaymentAsync(MerchantPaymentSaveModel model)
        {
            // Returns the client's task directly instead of awaiting it, and the reply is a
            // MerchantOperationPaymentInfo rather than an operation result.
            return _httpClient.Post<MerchantPaymentSaveModel, MerchantOperationPaymentInfo>("CreateReceivePayment", model);
        }

        public Task<bool> CreateCheckRefundByLog(IList<long> ids)
        {
            // The ids are wrapped in an IdsModel rather than posted as a bare list as
            // GetCardReadiness does.
            return _httpClient.Post<IdsModel, bool>("CreateCheckRefundByLog", new IdsModel
            {
                Ids = ids
            });
        }

        public Task<SimilarPaymentInfo> CheckBySimilarPaymentAsync(MerchantPaymentSaveModel model)
        {
            return _httpClient.Post<MerchantPaymentSaveModel, SimilarPaymentInfo>("CheckBySimilarPayment", model);
        }

        public async Task<bool> RestorePaymentCardType(IList<string> ids)
        {
            // Unlike RestoreCardTypes, this sends plain string ids instead of report models, to
            // the RestorePaymentCardType endpoint.
            return await _httpClient.Post<IList<string>, bool>("RestorePaymentCardType", ids);
        }

        public async Task<bool> SavePaymentDeclineLog(long id, BusinessObjectType type, string error)
        {
            // Posts to SaveDeclinedPaymentLog: id and type become AppliedToId and AppliedToType,
            // naming the object the declined payment was applied to, and error becomes
            // ErrorMessage.
            return await _httpClient.Post<PaymentDeclinedLogModel, bool>("SaveDeclinedPaymentLog", new PaymentDeclinedLogModel()
            {
                AppliedToId = id,
                AppliedToType = type,
                ErrorMessage = error
            });
        }

        public async Task<ActionResult<IList<long>>> CreateMerchantOnlineTransactionPayment(MerchantOnlineTransactionsReportCreateDto model)
        {
            // The reply is read as an ActionResult wrapping a list of ids, not as a bare list.
            return await _httpClient.Post<MerchantOnlineTransactionsReportCreateDto, ActionResult<IList<long>>>("CreateMerchantOnlineTransactionPayment", model);
        }

        public async Task<bool> CanVoidPayment(MerchantPaymentCanVoidModel model)
        {
            return await _httpClient.Post<MerchantPaymentCanVoidModel, bool>("CanVoidPayment", model);
        }
    }
}
