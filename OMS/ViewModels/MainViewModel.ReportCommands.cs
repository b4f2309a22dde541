/*
 * Exposes the main window's tag, shipping-setup and report actions as bindable DelegateCommand
 * properties on MainViewModel. Each getter hands GetCommand a lambda naming the property itself,
 * together with the action to run. The action either forwards straight to one _explorer method or
 * first writes keys into the shared ViewParams indexer and then calls the explorer. Those writes
 * always come before the explorer call, so anything the opened view reads from ViewParams during
 * that call sees this command's values. Paired entries that share one explorer method, such as the
 * aging, balance-detail and item-detail reports, differ only in the flag they write and the
 * boolean they pass.
 */
using MireDex.Client.Commands;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;


namespace OMS.ViewModels
{
    public partial class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// One of four tag-edit entries (CustomerCredit, Invoice, VendorCredit, Lead) that all open
        /// the same ShowDocumentTagEditDialog; they differ only in the BusinessObjectType stored
        /// under InputParameter.
        /// </summary>
        public DelegateCommand ShowCustomerCreditTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerCreditTagEditCommand,
                    () => 
                    {
                        // Id is overwritten with null rather than left alone, so a record id
                        // stored by an earlier command does not carry over into this dialog.
                        ViewParams["Id"] = null;
                        // InputParameter is the only thing that tells the shared dialog which
                        // document kind it serves; here it is CustomerCredit.
                        ViewParams["InputParameter"] = BusinessObjectType.CustomerCredit;
                        // Called last, after both keys are written, so the dialog reads this
                        // command's Id and InputParameter and not values left by another entry.
                        _explorer.ShowDocumentTagEditDialog();
                    });
            }
        }        

        /// <summary>
        /// List counterpart of the tag editors; only Invoice and Lead have list entries in this
        /// class, each with its own literal.
        /// </summary>
        public DelegateCommand ShowInvoiceTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowInvoiceTagListCommand,
                    () =>
                    {
                        // Unlike the edit entries, this list entry writes only InputParameter and
                        // leaves Id at whatever value it already holds.
                        ViewParams["InputParameter"] = BusinessObjectType.Invoice;
                        // The literal goes to ShowDocumentTagList alongside the type in
                        // InputParameter; the Lead list below passes "Lead Tags" with
                        // BusinessObjectType.Lead.
                        _explorer.ShowDocumentTagList("Invoice Tags");                        
                    });
            }
        }

        /// <summary>
        /// Same shape as the customer-credit tag editor, with Invoice as the document kind.
        /// </summary>
        public DelegateCommand ShowInvoiceTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowInvoiceTagEditCommand,
                    () =>
                    {
                        // Cleared for the same reason as in the other tag editors: no earlier
                        // record id reaches the dialog.
                        ViewParams["Id"] = null;
                        ViewParams["InputParameter"] = BusinessObjectType.Invoice;
                        _explorer.ShowDocumentTagEditDialog();
                    });
            }
        }

        /// <summary>
        /// Mirrors the invoice tag list, with Lead as the document kind and its own literal.
        /// </summary>
        public DelegateCommand ShowLeadTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowLeadTagListCommand,
                    () =>
                    {
                        // Only InputParameter is set; Id is not touched by list entries.
                        ViewParams["InputParameter"] = BusinessObjectType.Lead;
                        _explorer.ShowDocumentTagList("Lead Tags");
                    });
            }
        }

        /// <summary>
        /// Tag editor for vendor credits; the sequence matches the other three editors exactly.
        /// </summary>
        public DelegateCommand ShowVendorCreditTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVendorCreditTagEditCommand,
                    () =>
                    {
                        // Keeps the Id-then-InputParameter-then-dialog order used by every tag
                        // editor here.
                        ViewParams["Id"] = null;
                        ViewParams["InputParameter"] = BusinessObjectType.VendorCredit;
                        _explorer.ShowDocumentTagEditDialog();
                    });
            }
        }

        /// <summary>
        /// Tag editor for leads, the fourth entry sharing ShowDocumentTagEditDialog.
        /// </summary>
        public DelegateCommand ShowLeadTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowLeadTagEditCommand,
                    () =>
                    {
                        ViewParams["Id"] = null;
                        ViewParams["InputParameter"] = BusinessObjectType.Lead;
                        // Opens the shared dialog with InputParameter set to Lead just above.
                        _explorer.ShowDocumentTagEditDialog();
                    });
            }
        }        

        /// <summary>
        /// Shipping instructions list, passed as a method group instead of a lambda.
        /// </summary>
        public DelegateCommand ShowShippingInstructionsListCommand
        {
            get
            {
                // A method group binds to the _explorer instance current when this getter runs,
                // whereas the lambda entries read _explorer only when the command executes; a null
                // _explorer here throws at that point.
                return GetCommand<DelegateCommand>(() => ShowShippingInstructionsListCommand,
                    _explorer.ShowShippingInstructionsList);
            }
        }

        

        /// <summary>
        /// Editor entry for shipping instructions; it clears Id but writes no InputParameter, since
        /// ShowShippingInstructionsEdit is specific to one kind.
        /// </summary>
        public DelegateCommand ShowShippingInstructionsEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowShippingInstructionsEditCommand,
                    () =>
                    {
                        // Null Id goes in before the call so the editor is not handed a record id
                        // from a previous command.
                        ViewParams["Id"] = null;
                        _explorer.ShowShippingInstructionsEdit();
                    });
            }
        }

        /// <summary>
        /// Clears Id first, so the editor opens for a new package unit.
        /// </summary>
        public DelegateCommand ShowPackageUnitEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPackageUnitEditCommand,
                    () =>
                    {
                        ViewParams["Id"] = null;
                        _explorer.ShowPackageUnitEdit();
                    });
            }
        }

        /// <summary>
        /// Editor entry for freight packing settings, following the same clear-Id-then-open order
        /// as the package unit and shipping editors.
        /// </summary>
        public DelegateCommand ShowFreightPackingSettingEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowFreightPackingSettingEditCommand,
                    () =>
                    {
                        // Without this reset, the editor would see whatever Id an earlier command
                        // left in ViewParams.
                        ViewParams["Id"] = null;
                        _explorer.ShowFreightPackingSettingEdit();
                    });
            }
        }

        /// <summary>
        /// List entry for freight packing settings; it writes no ViewParams keys.
        /// </summary>
        public DelegateCommand ShowFreightPackingSettingListCommand
        {
            get
            {
                // Plain forwarding lambda; _explorer is read each time the command runs.
                return GetCommand<DelegateCommand>(() => ShowFreightPackingSettingListCommand,
                    () => _explorer.ShowFreightPackingSettingList());
            }
        }
        
        /// <summary>
        /// From here most report entries only forward to an explorer method with no ViewParams
        /// writes; the exceptions are item detail, customer balance detail, collection, and the two
        /// aging reports.
        /// </summary>
        public DelegateCommand ShowDailySalesSummaryReportCommand
        {
            get
            {
                // No parameters are prepared, so the report view gets only what the explorer
                // method itself supplies.
                return GetCommand<DelegateCommand>(() => ShowDailySalesSummaryReportCommand,
                    () => _explorer.ShowDailySalesSummaryReport());
            }
        }
        
        public DelegateCommand ShowSalesSummaryReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesSummaryReportCommand,
                    () => _explorer.ShowSalesSummaryReport());
            }
        }

        /// <summary>
        /// Forwards to ShowItemSoldHistory; nothing in ViewParams is written first.
        /// </summary>
        public DelegateCommand ShowItemSoldHistoryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowItemSoldHistoryCommand,
                    () => _explorer.ShowItemSoldHistory());
            }
        }
        
        /// <summary>
        /// Opens the not-reserved-quantity report; the explorer method name differs from the
        /// property name by its Report suffix.
        /// </summary>
        public DelegateCommand ShowItemNotReservedQtyCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowItemNotReservedQtyCommand,
                    () => _explorer.ShowItemNotReservedQtyReport());
            }
        }
        
        public DelegateCommand ShowGiftCertificatesHistoryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowGiftCertificatesHistoryCommand,
                    () => _explorer.ShowGiftCertificatesHistory());
            }
        }

        public DelegateCommand ShowVoucherHistoryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVoucherHistoryCommand,
                    () => _explorer.ShowVoucherHistory());
            }
        }

        /// <summary>
        /// Plain forwarding entry for the sales transaction report.
        /// </summary>
        public DelegateCommand ShowSalesTransactionReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesTransactionReportCommand,
                    () => _explorer.ShowSalesTransactionReport());
            }
        }

        public DelegateCommand ShowCustomerTransactionByItemDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerTransactionByItemDetailCommand,
                    () => _explorer.ShowCustomerTransactionByItemDetail());
            }
        }

        public DelegateCommand ShowTransactionTotalByPaymentTypeCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowTransactionTotalByPaymentTypeCommand,
                    () => _explorer.ShowTransactionTotalByPaymentType());
            }
        }

        /// <summary>
        /// Tax report entry; it passes no arguments and sets no keys.
        /// </summary>
        public DelegateCommand ShowTaxReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowTaxReportCommand,
                    () => _explorer.ShowTaxReport());
            }
        }

        public DelegateCommand ShowDailySoldByVendorCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowDailySoldByVendorCommand,
                    () => _explorer.ShowDailySoldByVendor());
            }
        }

        public DelegateCommand ShowSoldByVendorCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSoldByVendorCommand,
                    () => _explorer.ShowSoldByVendor());
            }
        }

        /// <summary>
        /// Summary half of a summary/detail pair; neither half writes ViewParams.
        /// </summary>
        public DelegateCommand ShowSalesByCustomerSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByCustomerSummaryCommand,
                    () => _explorer.ShowSalesByCustomerSummary());
            }
        }

        public DelegateCommand ShowSalesByCustomerDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByCustomerDetailCommand,
                    () => _explorer.ShowSalesByCustomerDetail());
            }
        }
                
        public DelegateCommand ShowAvgDaysToPayReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowAvgDaysToPayReportCommand,
                    () => _explorer.ShowAvgDaysToPayReport());
            }
        }

        public DelegateCommand ShowSalesByItemSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByItemSummaryCommand,
                    () => _explorer.ShowSalesByItemSummary());
            }
        }

        /// <summary>
        /// Plain half of the item-detail pair that shares ShowSalesByItemDetail with the commission
        /// entry below.
        /// </summary>
        public DelegateCommand ShowSalesByItemDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByItemDetailCommand,
                    () => { ViewParams["NeedCommissionInfo"] = false; _explorer.ShowSalesByItemDetail(false); });
            }
        }

        /// <summary>
        /// Sets NeedCommissionInfo in ViewParams and passes true to the same explorer method, so
        /// both sources carry the commission request. The plain entry above sets the key back to
        /// false.
        /// </summary>
        public DelegateCommand ShowSalesByItemDetailCommissionCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByItemDetailCommissionCommand,
                    () => { ViewParams["NeedCommissionInfo"] = true; _explorer.ShowSalesByItemDetail(true); });
            }
        }

        public DelegateCommand ShowSalesByRepSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByRepSummaryCommand,
                    () => _explorer.ShowSalesByRepSummary());
            }
        }

        public DelegateCommand ShowSalesByRepDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByRepDetailCommand,
                    () => _explorer.ShowSalesByRepDetail());
            }
        }

        public DelegateCommand ShowCustomerBalanceSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerBalanceSummaryCommand,
                    () => _explorer.ShowCustomerBalanceSummary());
            }
        }

        /// <summary>
        /// Non-collection half of the pair sharing ShowCustomerBalanceDetail with
        /// ShowCollectionReportCommand.
        /// </summary>
        public DelegateCommand ShowCustomerBalanceDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerBalanceDetailCommand,
                    () => { ViewParams["IsCollectionReport"] = false; _explorer.ShowCustomerBalanceDetail(false); });
            }
        }

        public DelegateCommand ShowSalesByItemClassSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByItemClassSummaryCommand,
                    () => _explorer.ShowSalesByItemClassSummary());
            }
        }

        public DelegateCommand ShowSalesByBrandSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByBrandSummaryCommand,
                    () => _explorer.ShowSalesByBrandSummary());
            }
        }

        public DelegateCommand ShowSalesByCustomerTypeSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByCustomerTypeSummaryCommand,
                    () => _explorer.ShowSalesByCustomerTypeSummary());
            }
        }

        public DelegateCommand ShowSalesByCategorySummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByCategorySummaryCommand,
                    () => _explorer.ShowSalesByCategorySummary());
            }
        }

        /// <summary>
        /// One of two summaries that take an argument read from this view model.
        /// </summary>
        public DelegateCommand ShowSalesByColorSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByColorSummaryCommand,
                    () => _explorer.ShowSalesByColorSummary(ColorDictionaryName));
            }
        }

        /// <summary>
        /// Size counterpart of the color summary, using SizeDictionaryName.
        /// </summary>
        public DelegateCommand ShowSalesBySizeSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesBySizeSummaryCommand,
                    () => _explorer.ShowSalesBySizeSummary(SizeDictionaryName));
            }
        }

        public DelegateCommand ShowSaleOrderAndInvoicePaymentDifferenceCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSaleOrderAndInvoicePaymentDifferenceCommand,
                    () => _explorer.ShowSaleOrderAndInvoicePaymentDifference());
            }
        }

        public DelegateCommand ShowSalesByDepartmentSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesByDepartmentSummaryCommand,
                    () => _explorer.ShowSalesByDepartmentSummary());
            }
        }

        
        /// <summary>
        /// Collection report: it reuses ShowCustomerBalanceDetail rather than a separate explorer
        /// method.
        /// </summary>
        public DelegateCommand ShowCollectionReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCollectionReportCommand,
                    () => { ViewParams["IsCollectionReport"] = true; _explorer.ShowCustomerBalanceDetail(true); });
            }
        }
        
        /// <summary>
        /// Payment reports from here on forward directly, with no ViewParams preparation.
        /// </summary>
        public DelegateCommand ShowDailyPaymentSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowDailyPaymentSummaryCommand,
                    () => _explorer.ShowDailyPaymentSummary());
            }
        }

        public DelegateCommand ShowPaymentsByPaymentTypeCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsByPaymentTypeCommand,
                    () => _explorer.ShowPaymentsByPaymentType());
            }
        }

        /// <summary>
        /// Forwards to the item detail P and L report; names are used as they stand.
        /// </summary>
        public DelegateCommand ShowItemDetailPAndLReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowItemDetailPAndLReportCommand,
                    () => _explorer.ShowItemDetailPAndLReport());
            }
        }

        public DelegateCommand ShowPaymentsByCustomerSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsByCustomerSummaryCommand,
                    () => _explorer.ShowPaymentsByCustomerSummary());
            }
        }

        public DelegateCommand ShowPaymentsByCustomerDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsByCustomerDetailCommand,
                    () => _explorer.ShowPaymentsByCustomerDetail());
            }
        }
        
        public DelegateCommand ShowPaymentsByRepSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsByRepSummaryCommand,
                    () => _explorer.ShowPaymentsByRepSummary());
            }
        }

        public DelegateCommand ShowPaymentsByRepDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsByRepDetailCommand,
                    () => _explorer.ShowPaymentsByRepDetail());
            }
        }
        
        /// <summary>
        /// Merchant log report entry; it forwards with no arguments.
        /// </summary>
        public DelegateCommand ShowMerchantLogReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowMerchantLogReportCommand,
                    () => _explorer.ShowMerchantLogReport());
            }
        }
        
        /// <summary>
        /// Forwards to the merchant online transactions report; like the log entry, it writes no
        /// ViewParams keys.
        /// </summary>
        public DelegateCommand ShowMerchantOnlineTransactionsReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowMerchantOnlineTransactionsReportCommand,
                    () => _explorer.ShowMerchantOnlineTransactionsReport());
            }
        }

        public DelegateCommand ShowPaymentsSummaryReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsSummaryReportCommand,
                    () => _explorer.ShowPaymentsSummaryReport());
            }
        }

        /// <summary>
        /// AR aging half of the pair that shares ShowARAgingSummary with the sales aging entry.
        /// </summary>
        public DelegateCommand ShowARAgingSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowARAgingSummaryCommand,
                    () => { ViewParams["Id"] = null; ViewParams["IsSalesAgingReport"] = false; _explorer.ShowARAgingSummary(false); });
            }
        }

        /// <summary>
        /// AP aging has its own explorer method and, unlike AR aging, sets no keys.
        /// </summary>
        public DelegateCommand ShowAPAgingSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowAPAgingSummaryCommand,
                    () => _explorer.ShowAPAgingSummary());
            }
        }

        public DelegateCommand ShowVendorBalanceSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVendorBalanceSummaryCommand,
                    () => _explorer.ShowVendorBalanceSummary());
            }
        }

        /// <summary>
        /// Detail half of the vendor balance pair; neither half touches ViewParams.
        /// </summary>
        public DelegateCommand ShowVendorBalanceDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVendorBalanceDetailCommand,
                    () => _explorer.ShowVendorBalanceDetail());
            }
        }
        
        /// <summary>
        /// Sales aging reuses the AR aging explorer method and is told apart only by its flag.
        /// </summary>
        public DelegateCommand ShowSalesAgingReportCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSalesAgingReportCommand,
                    () => { ViewParams["Id"] = null; ViewParams["IsSalesAgingReport"] = true; _explorer.ShowARAgingSummary(true); });
            }
        }

        /// <summary>
        /// Vendor bill reports, summary then detail, forward with no parameters.
        /// </summary>
        public DelegateCommand ShowBillsByVendorSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowBillsByVendorSummaryCommand,
                    () => _explorer.ShowBillsByVendorSummary());
            }
        }

        public DelegateCommand ShowBillsByVendorDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowBillsByVendorDetailCommand,
                    () => _explorer.ShowBillsByVendorDetail());
            }
        }

        public DelegateCommand ShowPaymentsByVendorSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsByVendorSummaryCommand,
                    () => _explorer.ShowPaymentsByVendorSummary());
            }
        }

        public DelegateCommand ShowPaymentsByVendorDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsByVendorDetailCommand,
                    () => _explorer.ShowPaymentsByVendorDetail());
            }
        }

        /// <summary>
        /// Daily vendor payment summary; a plain forwarding entry.
        /// </summary>
        public DelegateCommand ShowPaymentsDailyVendorSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPaymentsDailyVendorSummaryCommand,
                    () => _explorer.ShowPaymentsDailyVendorSummary());
            }
        }

        /// <summary>
        /// Item receipt reports come as a summary/detail pair of plain forwarding entries.
        /// </summary>
        public DelegateCommand ShowItemReceiptsSummaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowItemReceiptsSummaryCommand,
                    () => _explorer.ShowItemReceiptsSummary());
            }
        }

        /// <summary>
        /// Detail half of the item receipt pair; like the summary, it passes nothing to the
        /// explorer.
        /// </summary>
        public DelegateCommand ShowItemReceiptsDetailCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowItemReceiptsDetailCommand,
                    () => _explorer.ShowItemReceiptsDetail());
            }
        }
    }
}
