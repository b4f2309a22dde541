/*
 * Converts payment data between the remote layer's editable models and the shared save contracts
 * and DTOs, in both directions. Outgoing methods take a ReceivePaymentModel and build payment,
 * unlinked-payment, order-payment and check contracts by sending each part list (cards, cash,
 * checks, gift cards, vouchers, credit amounts) through the per-part mappers further down.
 * Incoming methods rebuild the models from PaymentDto and the part DTOs. Many overloads share the
 * names Map and MapCheck, so the compiler picks one by the static argument type, including when a
 * method group is passed to Select. The only field is the injected CustomerCreditMapper, used for
 * customer credits on checks, and some methods write default dates back into the model they
 * receive.
 */
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Remote.Mappers
{
    public class PaymentMapper
    {
        /// <summary>
        /// Converts the customer credit attached to a check, for MapCheckDto and
        /// MapCheck(CheckDto); it is set once in the constructor and never replaced.
        /// </summary>
        private readonly CustomerCreditMapper _customerCreditMapper;

        /// <summary>
        /// Stores the credit mapper as given, with no null check; both check mappers that use it
        /// call it even when the check has no credit, so a null mapper would make them throw on
        /// every call.
        /// </summary>
        public PaymentMapper(CustomerCreditMapper customerCreditMapper)
        {
            _customerCreditMapper = customerCreditMapper;
        }

        /// <summary>
        /// Builds the general payment save contract. ByCards, InCash and WithChecks are read
        /// without null guards, so each must be non-null; an empty array is fine and yields an
        /// empty array. Only CreditAmounts may be null, and then it stays null.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentContract Map(ReceivePaymentModel model, long? ownerId)
        {
            // The part arrays are built eagerly with ToArray, so every element mapper runs during
            // this call. SalesRepresentativeId is null when no representative is set.
            return new Models.Shared.Payment.Save.PaymentContract
            {
                OwnerId = ownerId,
                PaymentDate = model.PaymentDate,
                WarehouseId = model.WarehouseId,
                ByCards = model.ByCards.Select(MapCreditCard).ToArray(),
                InCash = model.InCash.Select(MapCash).ToArray(),
                ByChecks = model.WithChecks.Select(MapCheck).ToArray(),
                CreditAmounts = model.CreditAmounts?.Select(MapCreditAmount).ToList(),
                Documents = model.Documents,
                SalesRepresentativeId = model.SalesRepresentative?.Id,
                ReceivePaymentIds = model.ReceivePaymentIds,
                Memo = model.Memo,
                SkipCashRegister = model.SkipCashRegister
            };
        }
        /// <summary>
        /// Builds the save contract for a payment not linked to documents. model.Id must have a
        /// value, because .Value on an empty nullable throws InvalidOperationException, and the
        /// three part lists must be non-null as in Map.
        /// </summary>
        public Models.Shared.Payment.Save.UnlinkedPaymentContract MapUnlinkedPaymentContract(ReceivePaymentModel model, long ownerId)
        {
            // A missing date is written into the caller's model itself, so the caller sees the
            // local current time afterwards; the contract then receives it through ToSpecifyKind.
            if (!model.PaymentDate.HasValue)
                model.PaymentDate = DateTime.Now;
            return new Models.Shared.Payment.Save.UnlinkedPaymentContract
            {
                Id = model.Id.Value,
                OwnerId = ownerId,
                PaymentDate = model.PaymentDate.Value.ToSpecifyKind(),
                InCash = model.InCash.Select(MapCash).ToArray(),
                ByChecks = model.WithChecks.Select(MapCheck).ToArray(),
                ByCards = model.ByCards.Select(MapCreditCard).ToArray(),
                AccountingChartOfAccountId = model.AccountingChartOfAccount?.Id
            };
        }

        /// <summary>
        /// Builds the full order payment contract from the edited model plus the per-document
        /// amounts passed separately; the id and payment type come from the arguments, not from the
        /// model. Unlike Map(ReceivePaymentModel, long?), every part list here is null-guarded and
        /// stays null when absent. However, amounts must be non-null because the private Map over
        /// transactions selects over it directly, and model.PaymentDate must have a value since
        /// .Value is read with no fallback.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentForOrderContract MapPaymentForOrder(
            long? id,
            BusinessObjectType? paymentType,
            ReceivePaymentModel model,
            IList<ReceivePaymentTransactionModel> amounts,
            long? ownerId)
        {
            return new Models.Shared.Payment.Save.PaymentForOrderContract
            {
                Id = id,
                PaymentType = paymentType,
                ByCards = model.ByCards?.Select(MapCreditCard).ToArray(),
                ByChecks = model.WithChecks?.Select(MapCheck).ToArray(),
                CreditAmounts = model.CreditAmounts?.Select(x => new AppliedCreditAmount
                {
                    Id = x.Id,
                    Amount = x.Amount,
                    SourceType = x.SourceType,
                    Memo = x.Memo
                })?.ToArray(),
                InCash = model.InCash?.Select(MapCash)?.ToArray(),
                ByGiftCards = model.ByGiftCards?.Select(MapGiftCard)?.ToArray(),
                ByVouchers = model.ByVouchers?.Select(MapVoucher)?.ToArray(),
                Amounts = Map(amounts),
                Memo = model.Memo,
                Received = model.Received,
                OwnerId = ownerId,
                PaymentDate = model.PaymentDate.Value.ToSpecifyKind(),
                WithCashBack = model.WithCashBack,
                Checks = model.CheckRefunds?.Select(MapCheck)?.ToList(),
                PayOpenInvoices = model.PayOpenInvoices,
                WriteOfChartOfAccountId = model.WriteOffChartOfAccount?.Id,
                WriteOffAmount = model.WriteOffAmount,
                OldWriteOffs = model.WriteOffAmounts?.Select(x => new OMS.Models.Shared.Payment.WriteOffModel()
                {
                    Amount = x.Amount,
                    ChartOfAccount = x.ChartOfAccount
                })?.ToList(),
                BankAccountId = model.VendorCreditsChartOfAccount?.Id,
                IsDepositedPayment = model.IsDepositedPayment,
                SalesRepresentativeId = model.SalesRepresentative?.Id,
                SaleOrderId = model.SaleOrder?.Id,
                AccountingChartOfAccountId = model.AccountingChartOfAccount?.Id,
                WarehouseId = model.WarehouseId,
                SkipChargeFeeUnlinkInvoice = model.SkipChargeFeeUnlinkInvoice,
                ContainsSplit = model.ContainsSplit,
                SkipCashRegister = model.SkipCashRegister
            };
        }

        /// <summary>
        /// Converts an edited check into its add contract, reducing the bank account, chart of
        /// account, payment and customer credit to their ids. A null check yields null rather than
        /// throwing, so a list mapped through this keeps null entries in place. A missing Amount
        /// becomes 0 through GetValueOrDefault.
        /// </summary>
        public Models.Shared.Check.Save.AddCheckContract MapCheck(CheckModel model)
        {
            if (model == null)
                return null;
            // The default date is written into the passed model, not just the contract, so the
            // caller's check keeps the generated local time.
            if (model.CheckDate is null)
                model.CheckDate = DateTime.Now;
            return new Models.Shared.Check.Save.AddCheckContract
            {
                Id = model.Id,
                CustomerId = model.CustomerId,
                VendorId = model.VendorId,
                CheckDate = model.CheckDate.Value.ToSpecifyKind(),
                DueDate = model.DueDate?.ToSpecifyKind(),
                BankAccountId = model.BankAccount?.Id,
                ChartOfAccountId = model.ChartOfAccount?.Id,
                Amount = model.Amount.GetValueOrDefault(),
                Memo = model.Memo,
                Number = model.Number,
                Type = model.Type,
                ReceivePaymentId = model.Payment?.Id,
                CustomerCreditId = model.CustomerCredit?.Id,
                MerchantTransactionId = model.MerchantTransactionId
            };
        }
        /// <summary>
        /// Converts an edited check into the full check DTO, keeping the related bank account,
        /// chart of account, payment and warehouse objects whole. Unlike MapCheck(CheckModel),
        /// CheckDate is not defaulted, so a check with no date throws InvalidOperationException
        /// here. The model's WarehouseId is sent as PaymentWarehouseId.
        /// </summary>
        public Models.Shared.Check.CheckDto MapCheckDto(CheckModel model)
        {
            if (model == null)
                return null;

            return new Models.Shared.Check.CheckDto
            {
                Id = model.Id,
                Number = model.Number,
                CustomerId = model.CustomerId,
                VendorId = model.VendorId,
                CheckDate = model.CheckDate.Value.ToSpecifyKind(),
                DueDate = model.DueDate?.ToSpecifyKind(),
                BankAccount = model.BankAccount,
                ChartOfAccount = model.ChartOfAccount,
                Amount = model.Amount.GetValueOrDefault(),
                Memo = model.Memo,
                Type = model.Type,
                Payment = model.Payment,
                CustomerCredit = _customerCreditMapper.Map(model.CustomerCredit),
                RelatedCustomerCreditId = model.RelatedCustomerCreditId,
                MerchantTransactionId = model.MerchantTransactionId,
                SkipSync = model.SkipSync,
                SourceOrder = model.SourceOrder,
                MerchantPaymentId = model.MerchantPaymentId,
                PaymentWarehouseId = model.WarehouseId,
                Warehouse = model.Warehouse,
                DoNotChargeMerchant = model.DoNotChargeMerchant
            };
        }

        /// <summary>
        /// Rebuilds an editable check from a check DTO; contract must not be null, as there is no
        /// guard. CustomerName lands in OwnerName, and WarehouseId comes from the nested Warehouse,
        /// so it is null whenever Warehouse is. NotNeedCustomerCredit is true only when the DTO has
        /// no customer credit and CheckHelper.IsCreditCardRefund accepts its Type. A refund with a
        /// credit attached, or any type the helper rejects, gives false.
        /// </summary>
        public CheckModel MapCheck(Models.Shared.Check.CheckDto contract)
        {
            return new CheckModel
            {
                Id = contract.Id,
                CustomerId = contract.CustomerId,
                VendorId = contract.VendorId,
                OwnerName = contract.CustomerName,
                CheckDate = contract.CheckDate,
                DueDate = contract.DueDate,
                ChartOfAccount = contract.ChartOfAccount,
                BankAccount = contract.BankAccount,
                Amount = contract.Amount,
                Memo = contract.Memo,
                Number = contract.Number,
                Type = contract.Type,
                CustomerCredit = _customerCreditMapper.Map(contract.CustomerCredit),
                Payment = contract.Payment,
                SkipSync = contract.SkipSync,
                MerchantPaymentId = contract.MerchantPaymentId,
                SourceOrder = contract.SourceOrder,
                Warehouse = contract.Warehouse,
                WarehouseId = contract.Warehouse?.Id,
                NotNeedCustomerCredit = (contract.CustomerCredit == null) && CheckHelper.IsCreditCardRefund(contract.Type),
                CreditCardCreditReceivePaymentId = contract.CreditCardCreditReceivePaymentId
            };
        }

        /// <summary>
        /// Builds a partial order payment contract that holds only the payment parts, memo,
        /// write-off and flag fields, with no id, owner, amounts or order links; null input returns
        /// null. Its inline credit amounts copy Id, Amount and SourceType but not Memo, unlike
        /// MapCreditAmount and MapPaymentForOrder.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentForOrderContract Map(ReceivePaymentModel? model)
        {
            if (model == null) return null;
            

            var dto = new Models.Shared.Payment.Save.PaymentForOrderContract
            {
                Memo = model.Memo,
                CreditAmounts = model.CreditAmounts?.Select(x => new OMS.Models.Shared.Payment.AppliedCreditAmount
                {
                    Id = x.Id,
                    Amount = x.Amount,
                    SourceType = x.SourceType
                })?.ToArray(),
                ByCards = model.ByCards?.Select(MapCreditCard)?.ToArray(),
                ByChecks = model.WithChecks?.Select(MapCheck)?.ToArray(),
                InCash = model.InCash?.Select(MapCash)?.ToArray(),
                ByGiftCards = model.ByGiftCards?.Select(MapGiftCard)?.ToArray(),
                ByVouchers = model.ByVouchers?.Select(MapVoucher)?.ToArray(),
                WithCashBack = model.WithCashBack,
                PayOpenInvoices = model.PayOpenInvoices,
                Checks = model.CheckRefunds?.Select(MapCheck)?.ToList(),
                WriteOfChartOfAccountId = model.WriteOffChartOfAccount?.Id,
                WriteOffAmount = model.WriteOffAmount,
                OldWriteOffs = model.WriteOffAmounts?.Select(x => new OMS.Models.Shared.Payment.WriteOffModel()
                {
                    Amount = x.Amount,
                    ChartOfAccount = x.ChartOfAccount
                })?.ToList(),
                ContainsSplit = model.ContainsSplit,
                SkipCashRegister = model.SkipCashRegister
            };

            // The date is assigned only when present, so a missing date leaves the contract's
            // initial value instead of throwing as in MapPaymentForOrder. It is copied as is,
            // without ToSpecifyKind.
            if (model.PaymentDate != null)
            { 
                dto.PaymentDate = model.PaymentDate.Value; 
            }

            return dto;
        }

        /// <summary>
        /// Rebuilds the editable payment model from a loaded payment; null returns null. The DTO's
        /// Amount is stored as RealAmount and IsDepositPayment as IsDepositedPayment. CheckRefunds
        /// are kept unconverted as SavedCheckRefunds, while each part list is converted by its part
        /// mapper and stays null when the DTO list is null.
        /// </summary>
        public ReceivePaymentModel Map(PaymentDto contract)
        {
            if (contract == null)
                return null;

            var model = new ReceivePaymentModel
            {
                Number = contract.Number,
                Received = contract.Received,
                RealAmount = contract.Amount,
                ByCards = contract.CreditCards?.Select(MapCreditCard)?.ToArray(),
                WithChecks = contract.ByChecks?.Select(MapCheck)?.ToArray(),
                CustomerCredits = contract.CustomerCredits?.Select(MapCustomerCredit)?.ToArray(),
                UsedByCreditPayments = contract.UsedByCreditPayments?.Select(Map)?.ToArray(),
                SplitPayments = contract.SplitPayments?.Select(MapSplitPayment)?.ToArray(),
                InCash = contract.InCash?.Select(MapCash)?.ToArray(),
                ByGiftCards = contract.GiftCards?.Select(MapGiftCard)?.ToArray(),
                ByVouchers = contract.Vouchers?.Select(MapVoucher)?.ToArray(),
                PaymentDate = contract.PaymentDate,
                SalesRepresentative = contract.SalesRepresentative,
                Refund = contract.Refund,
                PutOnBalance = contract.PutOnBalance,
                CreditAmount = contract.CreditAmount,
                Memo = contract.Memo,
                CanShowMerchantPayment = contract.CanShowMerchantPayment,
                MerchantPaymentStatus = contract.MerchantPaymentStatus,
                MerchantPaymentAmount = contract.MerchantPaymentAmount,
                MerchantTransactionInfo = contract.MerchantTransactionInfo,
                IsJournalEntryPayment = contract.IsJournalEntryPayment,
                RefundAmount = contract.RefundAmount,
                SavedCheckRefunds = contract.CheckRefunds,
                IsCustomerCreditPayment = contract.IsCustomerCreditPayment,
                IsDepositedPayment = contract.IsDepositPayment,
                WriteOffChartOfAccount = contract.WriteOffChartOfAccount,
                SaleOrderChecks = contract.SaleOrderChecks?.Select(MapCheck)?.ToList(),
                WarehouseId = contract.WarehouseId,
                SaleOrder = contract.SaleOrder,
                AccountingChartOfAccount = contract.AccountingChartOfAccount,
                ChartOfAccount = contract.ChartOfAccount,
                CustomerDepositVendor = contract.CustomerDepositVendor,
                VendorCheck = contract.VendorCheck,
                VendorCreditsChartOfAccount = contract.VendorCreditsChartOfAccount,
                CanDelete = contract.CanDelete,
                IsDeposited = contract.IsDeposited,
                Deposit = contract.Deposit
            };

            // Write-offs are rebuilt only when the DTO has at least one; a null or empty list
            // leaves WriteOffAmounts and WriteOffAmount as the new model initialised them. Each
            // entry gets a 1-based Index in list order, and WriteOffAmount is their total. For
            // example, entries of 10 and 15 get indexes 1 and 2 and a WriteOffAmount of 25.
            if (contract.WriteOffAmounts?.Count > 0)
            {
                model.WriteOffAmounts = new List<AppliedWriteOffModel>();
                for (int i = 0; i < contract.WriteOffAmounts.Count; i++)
                {
                    model.WriteOffAmounts.Add(new AppliedWriteOffModel
                    {
                        Amount = contract.WriteOffAmounts[i].Amount,
                        ChartOfAccount = contract.WriteOffAmounts[i].ChartOfAccount,
                        Index = i + 1
                    });
                }
                model.WriteOffAmount = contract.WriteOffAmounts.Sum(x => x.Amount);
            }

            // Every credit payment loaded with this payment is marked as already applied. The
            // reverse Map(AppliedCreditPaymentModel) does not carry this flag back.
            if (model.UsedByCreditPayments != null)
            {
                foreach (var soi in model.UsedByCreditPayments)
                {
                    soi.IsAlreadyApplied = true;
                }
            }

            return model;
        }

        /// <summary>
        /// Converts the editable model back into a PaymentDto for the fields it shares with
        /// Map(PaymentDto). ByCards is read without a null guard and must be non-null; the other
        /// lists become null when absent. A missing PaymentDate becomes default(DateTime),
        /// DateTime.MinValue, rather than throwing. Write-offs lose their Index, and every part DTO
        /// built here except split parts carries Amount but not OriginalAmount.
        /// </summary>
        public PaymentDto MapToDto(ReceivePaymentModel model)
        {
            if (model == null)
                return null;

            return new PaymentDto
            {
                Amount = model.Amount,
                PaymentDate = model.PaymentDate.GetValueOrDefault(),
                CreditCards = model.ByCards.Select(MapCreditCardToDto).ToList(),
                ByChecks = model.WithChecks?.Select(MapCheckToDto)?.ToList(),
                CustomerCredits = model.CustomerCredits?.Select(MapCustomerCredit)?.ToArray(),
                UsedByCreditPayments = model.UsedByCreditPayments?.Select(Map)?.ToArray(),
                SplitPayments = model.SplitPayments?.Select(MapSplitPart)?.ToArray(),
                InCash = model.InCash?.Select(MapCashToDto)?.ToList(),
                Refund = model.Refund,
                GiftCards = model.ByGiftCards?.Select(MapGiftCardDto)?.ToArray(),
                Vouchers = model.ByVouchers?.Select(MapVoucherDto)?.ToArray(),

                PutOnBalance = model.PutOnBalance,
                CreditAmount = model.CreditAmount,
                Memo = model.Memo,
                CanShowMerchantPayment = model.CanShowMerchantPayment,
                MerchantTransactionInfo = model.MerchantTransactionInfo,
                MerchantPaymentStatus = model.MerchantPaymentStatus,
                MerchantPaymentAmount = model.MerchantPaymentAmount,
                IsJournalEntryPayment = model.IsJournalEntryPayment,
                WriteOffAmounts = model.WriteOffAmounts?.Select(x => new WriteOffModel
                {
                    Amount = x.Amount,
                    ChartOfAccount = x.ChartOfAccount
                })?.ToList(),
                SalesRepresentative = model.SalesRepresentative
            };
        }

        /// <summary>
        /// Sends OriginalAmount when the part has one and falls back to Amount otherwise. For
        /// example, OriginalAmount 100 with Amount 80 sends 100, while OriginalAmount null with
        /// Amount 80 sends 80. Gift cards, vouchers and payment checks follow the same rule, but
        /// credit cards do not. model must not be null.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentCashContract MapCash(PaymentCashModel model)
        {
            return new Models.Shared.Payment.Save.PaymentCashContract
            {
                Id = model.Id,
                Amount = model.OriginalAmount ?? model.Amount,
                PaymentDate = model.PaymentDate,
                CheckNumber = model.CheckNumber,
                VendorBankChartOfAccountId = model.VendorBankChartOfAccount?.Id,
                Memo = model.Memo,
                DepositToChartOfAccountId = model.DepositToChartOfAccountId,
                DepositVendorId = model.DepositVendorId,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }

        /// <summary>
        /// Same OriginalAmount-first rule as MapCash; only the gift card id is sent, not its
        /// number.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentGiftCardContract MapGiftCard(PaymentGiftCardModel model)
        {
            return new Models.Shared.Payment.Save.PaymentGiftCardContract
            {
                Id = model.Id,
                Amount = model.OriginalAmount ?? model.Amount,
                GiftCardId = model.GiftCardId,
                PaymentDate = model.PaymentDate,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }
        /// <summary>
        /// Voucher counterpart of MapGiftCard: OriginalAmount takes precedence over Amount, and
        /// only the voucher id goes out.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentVoucherContract MapVoucher(PaymentVoucherModel model)
        {
            return new Models.Shared.Payment.Save.PaymentVoucherContract
            {
                Id = model.Id,
                Amount = model.OriginalAmount ?? model.Amount,
                VoucherId = model.VoucherId,
                PaymentDate = model.PaymentDate,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }

        /// <summary>
        /// Builds the read DTO with the current Amount and the display number; unlike MapGiftCard,
        /// it ignores OriginalAmount and PaymentDate.
        /// </summary>
        public PaymentGiftCardDto MapGiftCardDto(PaymentGiftCardModel model)
        {
            return new PaymentGiftCardDto
            {
                Id = model.Id,
                Amount = model.Amount,
                GiftCardId = model.GiftCardId,
                GiftCardNumber = model.GiftCardNumber,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }

        /// <summary>
        /// Voucher counterpart of MapGiftCardDto: current Amount and display number, no
        /// OriginalAmount or PaymentDate.
        /// </summary>
        public PaymentVoucherDto MapVoucherDto(PaymentVoucherModel model)
        {
            return new PaymentVoucherDto
            {
                Id = model.Id,
                Amount = model.Amount,
                VoucherId = model.VoucherId,
                VoucherNumber = model.VoucherNumber,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }
        /// <summary>
        /// Keeps OriginalAmount on the model, so a later MapGiftCard(PaymentGiftCardModel) sends it
        /// again in place of Amount. The identifier is applied after construction, so a DTO without
        /// one leaves the model's own value untouched.
        /// </summary>
        public PaymentGiftCardModel MapGiftCard(PaymentGiftCardDto dto)
        {
            var model = new PaymentGiftCardModel
            {
                Id = dto.Id,
                Amount = dto.Amount,
                OriginalAmount = dto.OriginalAmount,
                GiftCardId = dto.GiftCardId,
                GiftCardNumber = dto.GiftCardNumber
            };

            RestoreUniqueIdentifier(model, dto.UniqueIdentifier);

            return model;
        }
        /// <summary>
        /// Voucher counterpart of MapGiftCard(PaymentGiftCardDto), with the same OriginalAmount and
        /// identifier handling.
        /// </summary>
        public PaymentVoucherModel MapVoucher(PaymentVoucherDto dto)
        {
            var model = new PaymentVoucherModel
            {
                Id = dto.Id,
                Amount = dto.Amount,
                OriginalAmount = dto.OriginalAmount,
                VoucherId = dto.VoucherId,
                VoucherNumber = dto.VoucherNumber
            };

            RestoreUniqueIdentifier(model, dto.UniqueIdentifier);

            return model;
        }

        /// <summary>
        /// Copies the identifier onto the model only when the DTO supplied one; with null, the
        /// model keeps the UniqueIdentifier it was constructed with. The incoming card, check,
        /// cash, gift card and voucher mappers all use it, while split parts and customer credits
        /// have no identifier to restore.
        /// </summary>
        private void RestoreUniqueIdentifier(PaymentBaseModel model, Guid? uniqueIdentifier)
        {
            if (uniqueIdentifier != null)
            { 
                model.UniqueIdentifier = (Guid)uniqueIdentifier;
            }
        }

        /// <summary>
        /// Payment-check part contract with the same fields as MapCash and the same
        /// OriginalAmount-first amount; it is unrelated to MapCheck(CheckModel), which builds a
        /// standalone check contract.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentCheckContract MapCheck(PaymentCheckModel model)
        {
            return new Models.Shared.Payment.Save.PaymentCheckContract
            {
                Id = model.Id,
                Amount = model.OriginalAmount ?? model.Amount,
                PaymentDate = model.PaymentDate,
                CheckNumber = model.CheckNumber,
                VendorBankChartOfAccountId = model.VendorBankChartOfAccount?.Id,
                Memo = model.Memo,
                DepositToChartOfAccountId = model.DepositToChartOfAccountId,
                DepositVendorId = model.DepositVendorId,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }
        
        /// <summary>
        /// Copies an applied credit field for field, Memo included; used by
        /// Map(ReceivePaymentModel, long?) for CreditAmounts.
        /// </summary>
        public AppliedCreditAmount MapCreditAmount(AppliedCreditAmountModel model)
        {
            return new AppliedCreditAmount
            {
                Id = model.Id,
                SourceType = model.SourceType,
                Amount = model.Amount,
                Memo = model.Memo
            };
        }
        /// <summary>
        /// Unlike cash, checks, gift cards and vouchers, a card part always sends its current
        /// Amount, never OriginalAmount. The charge percent and charge amount are passed as given
        /// with no recomputation, and the card's chart of account is reduced to its id.
        /// </summary>
        public Models.Shared.Payment.Save.PaymentCreditCardContract MapCreditCard(PaymentCreditCardModel model)
        {
            return new Models.Shared.Payment.Save.PaymentCreditCardContract
            {
                Id = model.Id,
                Amount = model.Amount,
                PaymentDate = model.PaymentDate,
                CreditCardId = model.CreditCardId,
                CreditCardChargePercent = model.CreditCardChargePercent,
                CreditCardChargeAmount = model.CreditCardChargeAmount,
                CardType = model.CardType,
                MerchantTransactionId = model.MerchantTransactionId,
                VendorCreditCardChartOfAccountId = model.VendorCreditCardChartOfAccount?.Id,
                MerchantInfo = model.MerchantInfo,
                Memo = model.Memo,
                DepositToChartOfAccountId = model.DepositToChartOfAccountId,
                DepositVendorId = model.DepositVendorId,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }

        /// <summary>
        /// Turns a credit payment that can still be used into an applied-credit model; the DTO's
        /// AvailableAmount becomes OpenBalance.
        /// </summary>
        public AppliedCreditPaymentModel Map(FreePaymentShortInfoDto dto)
        {
            return new AppliedCreditPaymentModel
            {
                Id = dto.Id,
                Number = dto.Number,
                OpenBalance = dto.AvailableAmount,
                AppliedAmount = dto.AppliedAmount,
                Date = dto.Date,
                Memo = dto.Memo,
                SourceId = dto.SourceId,
                SourceType = dto.SourceType,
                ReferenceNumber = dto.ReferenceNumber,
                CustomerCreditId = dto.CustomerCreditId,
                SaleOrderReturnCredit = dto.SaleOrderReturnCredit,
                CustomerDisplayName = dto.CustomerDisplayName,
                CustomerId = dto.CustomerId
            };
        }

        /// <summary>
        /// Reverse of the previous overload, mapping OpenBalance back to AvailableAmount. Date,
        /// Memo, CustomerDisplayName, CustomerId and IsAlreadyApplied are not carried back.
        /// </summary>
        public FreePaymentShortInfoDto Map(AppliedCreditPaymentModel dto)
        {
            return new FreePaymentShortInfoDto
            {
                Id = dto.Id,
                Number = dto.Number,
                AvailableAmount = dto.OpenBalance,
                AppliedAmount = dto.AppliedAmount,
                SourceId = dto.SourceId,
                SourceType = dto.SourceType,
                ReferenceNumber = dto.ReferenceNumber,
                CustomerCreditId = dto.CustomerCreditId,
                SaleOrderReturnCredit = dto.SaleOrderReturnCredit
            };
        }
        /// <summary>
        /// The DTO's ChartOfAccount becomes VendorCreditCardChartOfAccount. OriginalAmount is kept
        /// on the model, although MapCreditCard(PaymentCreditCardModel) does not send it.
        /// </summary>
        private PaymentCreditCardModel MapCreditCard(PaymentCreditCardsDto contract)
        {
            var model = new PaymentCreditCardModel
            {
                Id = contract.Id,
                Amount = contract.Amount,
                OriginalAmount = contract.OriginalAmount,
                CreateDate = contract.CreateDate,
                CreditCardId = contract.CreditCardId,
                DisplayName = contract.DisplayName,
                CardType = contract.CardType,
                ReceivePaymentId = contract.ReceivePaymentId,
                AddedByUserName = contract.AddedByUserName,
                VendorCreditCardChartOfAccount = contract.ChartOfAccount,
                CreditCardChargeAmount = contract.CreditCardChargeAmount,
                CreditCardChargePercent = contract.CreditCardChargePercent
            };

            RestoreUniqueIdentifier(model, contract.UniqueIdentifier);

            return model;
        }
        /// <summary>
        /// A card without a chart of account is sent with id 0 instead of null; OriginalAmount,
        /// MerchantInfo and the deposit fields are not included.
        /// </summary>
        private PaymentCreditCardsDto MapCreditCardToDto(PaymentCreditCardModel model)
        {
            return new PaymentCreditCardsDto
            {
                Id = model.Id,
                Amount = model.Amount,
                CreateDate = model.CreateDate,
                CreditCardChargePercent = model.CreditCardChargePercent,
                CreditCardChargeAmount = model.CreditCardChargeAmount,
                CreditCardId = model.CreditCardId,
                DisplayName = model.DisplayName,
                CardType = model.CardType,
                ReceivePaymentId = model.ReceivePaymentId,
                AddedByUserName = model.AddedByUserName,
                ChartOfAccountId = model.VendorCreditCardChartOfAccount?.Id ?? 0,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }
        /// <summary>
        /// Split parts are copied field by field with no identifier restore, unlike the incoming
        /// card, check, cash, gift card and voucher mappers.
        /// </summary>
        private PaymentSplitModel MapSplitPayment(BasePaymentPartDto contract)
        {
            return new PaymentSplitModel
            {
                Id = contract.Id,
                Amount = contract.Amount,
                OriginalAmount = contract.OriginalAmount,
                CreateDate = contract.CreateDate,
                ReceivePaymentId = contract.ReceivePaymentId,
                AddedByUserName = contract.AddedByUserName,
                Type = contract.Type,
                PdfDisplayName = contract.PdfDisplayName
            };
        }
        /// <summary>
        /// Used by MapToDto for SplitPayments; it is the only outgoing part DTO mapper here that
        /// also carries OriginalAmount.
        /// </summary>
        private BasePaymentPartDto MapSplitPart(PaymentSplitModel model)
        {
            // Id takes the split model's own Id, and ReceivePaymentId carries the parent
            // payment's id. Type is not sent back.
            return new BasePaymentPartDto
            {
                Id = model.Id,
                Amount = model.Amount,
                OriginalAmount = model.OriginalAmount,
                CreateDate = model.CreateDate,
                ReceivePaymentId = model.ReceivePaymentId,
                AddedByUserName = model.AddedByUserName,
                PdfDisplayName = model.PdfDisplayName
            };
        }
        /// <summary>
        /// The DTO's ChartOfAccount becomes VendorBankChartOfAccount, and PaymentDate and
        /// OriginalAmount are kept before the identifier is restored.
        /// </summary>
        private PaymentCheckModel MapCheck(PaymentCheckDto contract)
        {
            var model = new PaymentCheckModel
            {
                Id = contract.Id,
                Amount = contract.Amount,
                OriginalAmount = contract.OriginalAmount,
                PaymentDate = contract.PaymentDate,
                AddedByUserName = contract.AddedByUserName,
                CreateDate = contract.CreateDate,
                CheckNumber = contract.CheckNumber,
                ReceivePaymentId = contract.ReceivePaymentId,
                VendorBankChartOfAccount = contract.ChartOfAccount
            };

            RestoreUniqueIdentifier(model, contract.UniqueIdentifier);

            return model;
        }
        /// <summary>
        /// The chart-of-account id falls back to 0 when the check has no account; OriginalAmount,
        /// Memo and the deposit fields are not sent.
        /// </summary>
        private PaymentCheckDto MapCheckToDto(PaymentCheckModel model)
        {
            return new PaymentCheckDto
            {
                Id = model.Id,
                Amount = model.Amount,
                PaymentDate = model.PaymentDate,
                CreateDate = model.CreateDate,
                CheckNumber = model.CheckNumber,
                ReceivePaymentId = model.ReceivePaymentId,
                AddedByUserName = model.AddedByUserName,
                ChartOfAccountId = model.VendorBankChartOfAccount?.Id ?? 0,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }

        /// <summary>
        /// Customer credit parts keep OriginalAmount on the way in and carry no identifier to
        /// restore.
        /// </summary>
        private PaymentOwnerCreditModel MapCustomerCredit(PaymentCustomerCreditDto contract)
        {
            return new PaymentOwnerCreditModel
            {
                Id = contract.Id,
                Amount = contract.Amount,
                OriginalAmount = contract.OriginalAmount,
                CreditName = contract.CreditName,
                CreditPaymentType = contract.CreditPaymentType,
                AddedByUserName = contract.AddedByUserName
            };
        }
        /// <summary>
        /// Sends only Amount, so the OriginalAmount read by the overload above is not returned.
        /// </summary>
        private PaymentCustomerCreditDto MapCustomerCredit(PaymentOwnerCreditModel model)
        {
            return new PaymentCustomerCreditDto()
            {
                Id = model.Id,
                Amount = model.Amount,
                CreditName = model.CreditName,
                CreditPaymentType = model.CreditPaymentType,
                AddedByUserName = model.AddedByUserName
            };
        }

        /// <summary>
        /// Like MapCheck(PaymentCheckDto) but without a payment date: the chart of account becomes
        /// VendorBankChartOfAccount, and the identifier is restored after construction.
        /// </summary>
        private PaymentCashModel MapCash(PaymentCashDto contract)
        {
            var model = new PaymentCashModel
            {
                Id = contract.Id,
                Amount = contract.Amount,
                OriginalAmount = contract.OriginalAmount,
                CreateDate = contract.CreateDate,
                ReceivePaymentId = contract.ReceivePaymentId,
                AddedByUserName = contract.AddedByUserName,
                VendorBankChartOfAccount = contract.ChartOfAccount,
            };

            RestoreUniqueIdentifier(model, contract.UniqueIdentifier);

            return model;
        }
        /// <summary>
        /// Uses the same 0 fallback for a missing chart of account as the card and check DTO
        /// mappers, and sends no OriginalAmount.
        /// </summary>
        private PaymentCashDto MapCashToDto(PaymentCashModel model)
        {
            return new PaymentCashDto
            {
                Id = model.Id,
                Amount = model.Amount,
                CreateDate = model.CreateDate,
                ReceivePaymentId = model.ReceivePaymentId,
                AddedByUserName = model.AddedByUserName,
                ChartOfAccountId = model.VendorBankChartOfAccount?.Id ?? 0,
                UniqueIdentifier = model.UniqueIdentifier
            };
        }

        /// <summary>
        /// Copies each transaction amount field for field into a new list in input order. amounts
        /// must be non-null, and an empty list gives an empty result. Only MapPaymentForOrder calls
        /// it.
        /// </summary>
        private IList<PaymentAmountModel> Map(IList<ReceivePaymentTransactionModel> amounts)
        {
            return amounts.Select(x => new PaymentAmountModel
            {
                Id = x.Id,
                Amount = x.Amount,
                IsCheck = x.IsCheck,
                PaymentAmount = x.PaymentAmount,
                CreditAmount = x.CreditAmount,
                Type = x.Type,
                OwnerId = x.OwnerId,
                WriteOffAmount = x.WriteOffAmount,
                WriteOffChartOfAccount = x.WriteOffChartOfAccount
            }).ToList();
        }

        /// <summary>
        /// Copies a spreadsheet payment row, including QBId, QBSyncToken and any Error and
        /// ErrorReason text, into the editable import model.
        /// </summary>
        public PaymentInfoModel Map(Models.Shared.ExcelModels.PaymentInfo payment)
        {
            return new PaymentInfoModel
            {
                Id = payment.Id,
                CustomerId = payment.CustomerId,
                Customer = payment.Customer,
                PaymentDate = payment.PaymentDate,
                Payment = payment.Payment,
                PaymentType = payment.PaymentType,
                Memo = payment.Memo,
                QBId = payment.QBId,
                QBSyncToken = payment.QBSyncToken,
                Error = payment.Error,
                ErrorReason = payment.ErrorReason
            };
        }
        /// <summary>
        /// Turns an import row into a bulk-create entry. A missing PaymentDate becomes the local
        /// current time at the moment of mapping, so rows mapped at different moments can get
        /// different dates. Error and ErrorReason are not carried into the bulk model.
        /// </summary>
        public Models.Shared.Payment.Params.BulkCreatePaymentsModel Map(PaymentInfoModel model)
        {
            return new Models.Shared.Payment.Params.BulkCreatePaymentsModel
            {
                Id = model.Id,
                CustomerId = model.CustomerId,
                Customer = model.Customer,
                PaymentDate = model.PaymentDate ?? DateTime.Now,
                Payment = model.Payment,
                PaymentType = model.PaymentType,
                Memo = model.Memo,
                QBId = model.QBId,
                QBSyncToken = model.QBSyncToken
            };
        }
    }
}
