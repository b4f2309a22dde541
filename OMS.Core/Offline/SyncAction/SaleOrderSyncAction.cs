/*
 * Uploads sale orders that were saved locally while offline, in batches, and marks each one synced
 * once the server accepts it. Sync first prunes old synced rows. It then pages through the
 * unsynced orders. For each order it maps offline gift cards to their remote ids, has the server
 * allocate a new order id, and reopens a cash register session when needed. It then replays stored
 * card merchant operations against that id and saves the order. The pull-side overrides return
 * empty lists or the existing entity, so all work happens in Sync.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Filters;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.Save;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Core.Offline.SyncAction
{
	public class SaleOrderSyncAction : SyncAction<SaleOrderEntity, SaveSaleOrderModel>
	{
		private readonly ISaleOrderRepository _saleOrderRepository;
		private readonly SaleOrderService _saleOrderService;
		private readonly MerchantPaymentService _merchantPaymentService;
		private readonly ISaleOrderMerchantDetailRepository _saleOrderMerchantDetailRepository;
		private readonly ICashRegisterService _cashRegisterService;
		private readonly IGiftCardRepository _giftCardRepository;

		public SaleOrderSyncAction(ISaleOrderRepository saleOrderRepository,
			SaleOrderService saleOrderService,
			MerchantPaymentService merchantPaymentService,
			ISaleOrderMerchantDetailRepository saleOrderMerchantDetailRepository,
			ICashRegisterService cashRegisterService,
			IGiftCardRepository giftCardRepository,
			ITransactionProvider transactionProvider)
			: base(transactionProvider)
		{
			_saleOrderRepository = saleOrderRepository;
			_saleOrderService = saleOrderService;
			_merchantPaymentService = merchantPaymentService;
			_saleOrderMerchantDetailRepository = saleOrderMerchantDetailRepository;
			_cashRegisterService = cashRegisterService;
			_giftCardRepository = giftCardRepository;
		}

		/// <summary>
		/// Page size for each Search call on unsynced orders.
		/// </summary>
		protected override long Take => 10;

		public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.SaleOrder;


		/// <summary>
		/// Cancellation is checked only before each batch, so a batch that has started always
		/// finishes. Returns false when cancelled and true once no unsynced rows remain.
		/// </summary>
		public override async Task<bool> Sync(DateTime? lastSyncDate, CancellationTokenSource cts)
		{
			await DeleteOldEntities();

			var i = 0;
			var skip = 0;
			// Counted once before the loop and used only as the progress total.
			var rowsCount = await _saleOrderRepository.GetCount(new OfflineSaleOrderFilter
			{
				IsSynced = false,
			});
			while (true)
			{
				if (cts.IsCancellationRequested)
				{
					return false;
				}

				var entities = await _saleOrderRepository.Search(new OfflineSaleOrderFilter
				{
					IsSynced = false,
					Skip = skip,
					Take = Take,
				});

				if (!entities.Any())
				{
					OnUpdateSyncStatus(new SyncActionStatusModel
					{
						Count = i,
						RowsCount = rowsCount,
						OfflineType = OfflineEntity,
						Completed = true
					});

					return true;
				}

				// Reports Count 0 at the start of each batch; the running count is reported again
				// after the batch.
				OnUpdateSyncStatus(new SyncActionStatusModel
				{
					Count = 0,
					RowsCount = rowsCount,
					OfflineType = OfflineEntity,
					Completed = false
				});

				var syncedEntities = new List<SaleOrderEntity>();

				foreach (var entity in entities)
				{
					var model = entity.JsonObject();

					model.SaleOrder.Id = null;
					// Gift cards created offline carry an OfflineId and no remote Id. If no local
					// record matches, the Id stays null.
					var giftCards = model.OrderItems.Where(x => x.GiftCards?.Count > 0)
						.SelectMany(x => x.GiftCards)
						.Where(x => x.OfflineId.HasValue && x.GiftCard.Id == null)
						.ToList();

					if (giftCards.Any())
					{
						var dbGiftCards = await _giftCardRepository.LoadByIds(giftCards.Select(x => x.OfflineId.Value)
							.ToArray());

						foreach (var giftCard in giftCards)
						{
							giftCard.GiftCard.Id = dbGiftCards
								?.FirstOrDefault(x => x.Id == giftCard.OfflineId)?.RemoteId;
						}
					}

					// The server allocates an empty order for the barcode and the original local
					// creation date. Its id is used both for the order and for every merchant
					// detail's OrderInfo.
					var remoteResult = await _saleOrderService.GetNewEmptyOrderInfo(SaleOrderType.SaleOrder,
						model.SaleOrder.Barcode, entity.CreateDate);

					model.SaleOrder.Id = remoteResult.Id;

					// When the server reports no open register session and the order names a
					// register, the register is logged in. The opening amount is OpenBalance plus
					// DefaultOpenBalance, with nulls counted as 0: for example 100 and null give
					// 100.
					if ((remoteResult.CashRegisterId == null || remoteResult.CashRegisterActivityLogId == null) &&
						model.SaleOrder.CashRegisterId != null)
					{
						var cashRegister = await _cashRegisterService.Get(model.SaleOrder.CashRegisterId.Value);
						cashRegister = await _cashRegisterService.Login(cashRegister.Id!.Value,
							(cashRegister.OpenBalance ?? 0) + (cashRegister.DefaultOpenBalance ?? 0));
						model.SaleOrder.CashRegisterActivityLogId = cashRegister.CurrentCashRegisterActivityLogId;
					}

					// Merchant details are linked to the order by InternalUniqueId. They are
					// replayed before the order save so the card payment lines can receive server
					// ids.
					var merchantDetails =
						await _saleOrderMerchantDetailRepository.GetBySaleOrderInternalId(model.SaleOrder
							.InternalUniqueId);
					foreach (var entityMerchantDetail in merchantDetails)
					{
						var merchantValue = entityMerchantDetail.JsonObject();
						merchantValue.OrderInfo.Id = remoteResult.Id;

						MerchantOperationResult merchantResult;
						// ByCustomer replays a payment; any other type replays a refund.
						if (entityMerchantDetail.Type == MerchantPaymentType.ByCustomer)
						{
							merchantResult = await _merchantPaymentService.PayByCustomer(merchantValue);
						}
						else
						{
							merchantResult = await _merchantPaymentService.RefundByCustomer(merchantValue);
						}

						// The card payment line with the same transaction id takes the server's
						// payment part id.
						if (merchantResult.MerchantPaymentInfo?.ReceivePaymentPartId != null)
						{
							var merchantPayment =
								model.Payment.ByCards.FirstOrDefault(x =>
									x.MerchantTransactionId == merchantResult.TransactionId);
							if (merchantPayment != null)
							{
								merchantPayment.Id = merchantResult.MerchantPaymentInfo?.ReceivePaymentPartId!.Value;
							}
						}

						// The detail is marked synced and saved here, before the order itself is
						// saved.
						entityMerchantDetail.SyncedToLive = true;
						entityMerchantDetail.SetJson(merchantValue);
						await _saleOrderMerchantDetailRepository.SaveInTransaction(entityMerchantDetail);
					}

					try
					{
						// Draft orders are saved as quotes; all others are saved and closed.
						var remoteResultSave = entity.SaveDraft
							? await _saleOrderService.SaveQuote(model)
							: await _saleOrderService.SaveAndClose(model);

						entity.SyncedToLive = true;
						entity.RemoteId = remoteResultSave?.SaleOrderId;
						syncedEntities.Add(entity);
					}
					catch (Exception e)
					{
						// The server order allocated above is deleted, with the exception text as
						// the reason. The local row stays unsynced and is retried on a later Sync.
						await _saleOrderService.DeleteOrder(new ActionModel
						{
							ObjectId = model.SaleOrder.Id!.Value,
							Reason = e.ToString(),
							Action = ActionType.Delete
						});
					}
				}

				await SaveSyncedEntities(syncedEntities);
				i += entities.Count;
				// Saved rows drop out of the IsSynced = false filter, so skip grows only by the
				// failures. For example, if 7 of 10 save, skip grows by 3, and the next page
				// passes over the 3 that are still unsynced.
				skip += entities.Count - syncedEntities.Count;
				OnUpdateSyncStatus(new SyncActionStatusModel
				{
					Count = i,
					RowsCount = rowsCount,
					OfflineType = OfflineEntity,
					Completed = false
				});
			}
		}

		protected override Task<IList<SaveSaleOrderModel>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
		{
			return Task.FromResult<IList<SaveSaleOrderModel>>(new List<SaveSaleOrderModel>());
		}

		protected override Task<IList<SaleOrderEntity>> LoadSyncedEntities(IList<long> ids)
		{
			return Task.FromResult<IList<SaleOrderEntity>>(new List<SaleOrderEntity>());
		}

		/// <summary>
		/// Saves each entity in turn and returns the same list.
		/// </summary>
		protected override async Task<IList<SaleOrderEntity>> SaveSyncedEntities(IList<SaleOrderEntity> entities)
		{
			foreach (var e in entities)
			{
				await _saleOrderRepository.SaveInTransaction(e);
			}

			return entities;
		}

		protected override SaleOrderEntity Map(SaveSaleOrderModel model, SaleOrderEntity existingEntity)
		{
			return existingEntity;
		}
		/// <summary>
		/// Removes synced orders and merchant details last updated more than 10 days before now
		/// (UTC). All matching orders are loaded in one query because Take is int.MaxValue. Always
		/// returns true.
		/// </summary>
		private async Task<bool> DeleteOldEntities()
		{
			var dateTo = DateTime.UtcNow.AddDays(-10);
			var r = await _saleOrderRepository.Search(new OfflineSaleOrderFilter
			{
				IsSynced = true,
				UpdatedTo = dateTo,
				Skip = 0,
				Take = int.MaxValue,
			});

			foreach (var entity in r)
			{
				await _saleOrderRepository.DeleteInTransaction(entity);
			}

			var merchantDetails = await _saleOrderMerchantDetailRepository.LoadSyncedOrders(dateTo);
			foreach (var entityMerchantDetail in merchantDetails)
			{
				await _saleOrderMerchantDetailRepository.DeleteInTransaction(entityMerchantDetail);
			}

			return true;
		}

		/// <summary>
		/// Clears only the sale order repository; merchant details are left as they are.
		/// </summary>
		public override Task<bool> ClearDb()
		{
			return _saleOrderRepository.DeleteAllData();
		}
	}
}
