/*
 * Exposes the main window's dictionary and settings actions as bindable DelegateCommand
 * properties. Each property gets its command from GetCommand, passing an expression that names the
 * property and the action to run. Most actions forward to a method on _explorer. Edit and new-item
 * commands first write entries into the shared ViewParams, so those values are in place before the
 * explorer call runs. Tag commands share one list method and one edit dialog, and tell document
 * types apart only by the BusinessObjectType stored under InputParameter.
 */
using System.Diagnostics;
using System.Windows;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Controls;
using OMS.Core.Base;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Domain;
using OMS.Managers;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Reports;
using OMS.View;
using Process = System.Diagnostics.Process;

namespace OMS.ViewModels
{
    public partial class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Opens the user group editor for a new entry. Id is cleared first, so no Id written by an
        /// earlier command is still in ViewParams while ShowUserGroupEdit runs.
        /// </summary>
        public DelegateCommand ShowUserGroupEditCommand
        {
            get
            {
                // GetCommand receives the property itself as an expression, along with the action.
                // The lambda is only the command body: nothing inside it runs when the getter is
                // read, only when the command executes.
                return GetCommand<DelegateCommand>(() => ShowUserGroupEditCommand, () =>
                {
                    // The Id key is assigned null, not removed, so after this line ViewParams
                    // holds the key with a null value.
                    ViewParams["Id"] = null;
                    _explorer.ShowUserGroupEdit();
                });
            }
        }

        /// <summary>
        /// List commands write nothing to ViewParams, so whatever earlier commands stored there is
        /// left unchanged when the list is shown.
        /// </summary>
        public DelegateCommand ShowUserGroupListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowUserGroupListCommand, () => _explorer.ShowUserGroupList());
            }
        }

        /// <summary>
        /// Uses the same clear-then-show order as the user group editor. Swapping the two lines
        /// would let ShowArchiveItemEdit run while Id still holds an older value.
        /// </summary>
        public DelegateCommand ShowArchiveItemEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowArchiveItemEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowArchiveItemEdit();
                });
            }
        }

        public DelegateCommand ShowArchiveItemListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowArchiveItemListCommand, () => _explorer.ShowArchiveItemList());
            }
        }

        /// <summary>
        /// Writes no ViewParams entries. Because the action is a lambda, _explorer is read each
        /// time the command runs, not when the getter builds it.
        /// </summary>
        public DelegateCommand ShowECommerceSyncSettingsCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowECommerceSyncSettingsCommand,
                    () => _explorer.ShowECommerceSyncSettings());
            }
        }
        public DelegateCommand ShowCountryListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCountryListCommand, () => _explorer.ShowCountryList());
            }
        }
        public DelegateCommand ShowNewBrandCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewBrandCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowBrandEdit();
                });
            }
        }
        /// <summary>
        /// The explorer method here has no Show prefix, unlike most others in this set. Id is still
        /// cleared before the call.
        /// </summary>
        public DelegateCommand ShowNewTermsAndConditionsSettingsCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewTermsAndConditionsSettingsCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.TermsAndConditionsSettingsEdit();
                });
            }
        }
        public DelegateCommand ShowNewDiscountCampaignCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewDiscountCampaignCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.DiscountCampaignEdit();
                });
            }
        }
        /// <summary>
        /// The command name says acknowledgement reason, but the body calls ShowApprovalReasonEdit.
        /// Anyone tracing the editor should follow that explorer method.
        /// </summary>
        public DelegateCommand ShowNewAcknowledgementReasonCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewAcknowledgementReasonCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowApprovalReasonEdit();
                });
            }
        }

        /// <summary>
        /// New-entry editor for attention-needed reasons, with Id cleared beforehand.
        /// </summary>
        public DelegateCommand ShowNewAttentionNeededReasonCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewAttentionNeededReasonCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowAttentionNeededReasonEdit();
                });
            }
        }

        /// <summary>
        /// New-entry editor for deletion reasons, same Id handling as the other reason editors.
        /// </summary>
        public DelegateCommand ShowNewDeletionReasonCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewDeletionReasonCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowDeletionReasonEdit();
                });
            }
        }
        public DelegateCommand ShowNewDepartmentCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewDepartmentCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowDepartmentEdit();
                });
            }
        }
        /// <summary>
        /// Clears Id, then opens the item class editor.
        /// </summary>
        public DelegateCommand ShowNewItemClassCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewItemClassCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowItemClassEdit();
                });
            }
        }

        /// <summary>
        /// New-country counterpart of ShowCountryListCommand; Id is reset first.
        /// </summary>
        public DelegateCommand ShowNewCountryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewCountryCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowCountryEdit();
                });
            }
        }

        /// <summary>
        /// Shipment container list. Creating a container goes through a different route, in the
        /// next command.
        /// </summary>
        public DelegateCommand ShowShipmentContainerListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowShipmentContainerListCommand, () => _explorer.ShowShipmentContainerList());
            }
        }

        /// <summary>
        /// Unlike the other new-item commands, this one sets no ViewParams entries. It opens a
        /// transaction of type ShipmentContainer through _transactionNavigationHelper instead of an
        /// explorer view.
        /// </summary>
        public DelegateCommand ShowNewShipmentContainerCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewShipmentContainerCommand, () =>
                {
                    // Forget discards the task returned by OpenTransaction, so the command body
                    // does not wait for it to finish. Any failure inside that task is not reported
                    // back to this command.
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ShipmentContainer).Forget();
                });
            }
        }


        public DelegateCommand ShowShipmentPortListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowShipmentPortListCommand, () => _explorer.ShowShipmentPortList());
            }
        }

        public DelegateCommand ShowCarrierListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCarrierListCommand, () => _explorer.ShowCarrierList());
            }
        }

        /// <summary>
        /// Carrier editor for a new entry. The list counterpart is ShowCarrierListCommand.
        /// </summary>
        public DelegateCommand ShowCarrierEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCarrierEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowCarrierEdit();
                });
            }
        }

        public DelegateCommand ShowCarrierGroupListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCarrierGroupListCommand, () => _explorer.ShowCarrierGroupList());
            }
        }

        /// <summary>
        /// Carrier group editor. It resets Id so the dialog does not share an Id with a previous
        /// edit command.
        /// </summary>
        public DelegateCommand ShowCarrierGroupEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCarrierGroupEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowCarrierGroupEdit();
                });
            }
        }

        /// <summary>
        /// Named for payment templates, but backed by _explorer.ShowOrderPaymentTermsList. The
        /// matching new-item command likewise uses ShowOrderPaymentTermsEdit.
        /// </summary>
        public DelegateCommand ShowOrderPaymentTemplateListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowOrderPaymentTemplateListCommand, () => _explorer.ShowOrderPaymentTermsList());
            }
        }

        public DelegateCommand ShowNewOrderPaymentTemplateCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewOrderPaymentTemplateCommand, () =>
                {
                    ViewParams["Id"] = null;
                    // This is the only command here that writes ViewMode. It is set to true after
                    // Id is cleared and before the payment terms editor opens.
                    ViewParams["ViewMode"] = true;
                    _explorer.ShowOrderPaymentTermsEdit();
                });
            }
        }

        public DelegateCommand ShowVendorExpensesListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVendorExpensesListCommand, () => _explorer.ShowVendorExpenseList());
            }
        }

        /// <summary>
        /// Vendor expense editor for a new entry; the list command calls ShowVendorExpenseList.
        /// </summary>
        public DelegateCommand ShowNewVendorExpensesCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewVendorExpensesCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowVendorExpenseEdit();
                });
            }
        }

        /// <summary>
        /// New shipment port. Id is cleared first, matching the container and carrier editors.
        /// </summary>
        public DelegateCommand ShowNewShipmentPortCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewShipmentPortCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowShipmentPortEdit();
                });
            }
        }

        public DelegateCommand ShowEmailTemplateListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowEmailTemplateListCommand, () => _explorer.ShowEmailTemplateList());
            }
        }

        /// <summary>
        /// Email template editor, opened after Id is cleared.
        /// </summary>
        public DelegateCommand ShowNewEmailTemplateCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewEmailTemplateCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowEmailTemplateEdit();
                });
            }
        }

        /// <summary>
        /// Label editor; the list command, ShowLabelListCommand, is defined further down.
        /// </summary>
        public DelegateCommand ShowLabelEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowLabelEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowLabelEdit();
                });
            }
        }


        public DelegateCommand ShowDamageTypeListCommand
        {
            get
            {
                // Here the action is a method group. The delegate is bound to the _explorer
                // instance present when the getter builds it, whereas the lambda form used
                // elsewhere reads _explorer each time the command runs. The two forms behave alike
                // only while _explorer is not reassigned.
                return GetCommand<DelegateCommand>(() => ShowDamageTypeListCommand, _explorer.ShowDamageTypeList);
            }
        }

        /// <summary>
        /// Damage type editor, with the usual Id reset before the explorer call.
        /// </summary>
        public DelegateCommand ShowDamageTypeEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowDamageTypeEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowDamageTypeEdit();
                });
            }
        }

        public DelegateCommand ShowCustomDictionariesCommand
        {
            get
            {
                // Custom dictionaries use a method group too, so the binding rule described for
                // the damage type list applies.
                return GetCommand<DelegateCommand>(() => ShowCustomDictionariesCommand, _explorer.ShowCustomDictionaryList);
            }
        }

        public DelegateCommand ShowDynamicDictionariesCommand
        {
            get
            {
                // Dynamic dictionaries have their own explorer list method, separate from custom
                // dictionaries, also passed as a method group.
                return GetCommand<DelegateCommand>(() => ShowDynamicDictionariesCommand, _explorer.ShowDynamicDictionaryList);
            }
        }


        public DelegateCommand ShowOrderChecklistCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowOrderChecklistCommand, _explorer.ShowOrderChecklistList);
            }
        }

        /// <summary>
        /// Order checklist editor, opened with Id cleared. Its list counterpart is
        /// ShowOrderChecklistCommand.
        /// </summary>
        public DelegateCommand ShowOrderChecklistEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowOrderChecklistEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowOrderChecklistEdit();
                });
            }
        }

        /// <summary>
        /// New custom dictionary. This pairs with ShowCustomDictionariesCommand, not with the
        /// dynamic dictionary list.
        /// </summary>
        public DelegateCommand ShowNewCustomDictionaryCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewCustomDictionaryCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowCustomDictionaryEdit();
                });
            }
        }

        public DelegateCommand ShowCashRegisterListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCashRegisterListCommand, _explorer.ShowCashRegisterList);
            }
        }

        /// <summary>
        /// Cash register editor for a new entry, after Id is cleared.
        /// </summary>
        public DelegateCommand ShowCashRegisterEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCashRegisterEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowCashRegisterEdit();
                });
            }
        }

        public DelegateCommand ShowCustomFieldsCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomFieldsCommand, _explorer.ShowCustomFieldList);
            }
        }

        /// <summary>
        /// Custom field editor for a new entry. The list command above passes ShowCustomFieldList
        /// as a method group.
        /// </summary>
        public DelegateCommand ShowNewCustomFieldCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewCustomFieldCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowCustomFieldEdit();
                });
            }
        }


        public DelegateCommand ShowLabelListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowLabelListCommand, _explorer.ShowLabelList);
            }
        }

        /// <summary>
        /// The doubled Show in the property name is the name bindings must use. The action calls
        /// ShowExpenseTemplateList through a lambda.
        /// </summary>
        public DelegateCommand ShowShowExpenseTemplateListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowShowExpenseTemplateListCommand, () => _explorer.ShowExpenseTemplateList());
            }
        }

        /// <summary>
        /// Expense template editor for a new entry, following the clear-then-show order.
        /// </summary>
        public DelegateCommand ShowExpenseTemplateEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowExpenseTemplateEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowExpenseTemplateEdit();
                });
            }
        }


        public DelegateCommand ShowCustomerTypeListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerTypeListCommand, _explorer.ShowCustomerTypeList);
            }
        }

        public DelegateCommand ShowVendorTypeListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVendorTypeListCommand, _explorer.ShowVendorTypeList);
            }
        }

        /// <summary>
        /// Vendor type editor, using the same Id reset as the customer type editor further down.
        /// </summary>
        public DelegateCommand ShowNewVendorTypeCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewVendorTypeCommand,() =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowVendorTypeEdit();
                });
            }
        }

        public DelegateCommand ShowVendorGroupListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVendorGroupListCommand, _explorer.ShowVendorGroupList);
            }
        }

        /// <summary>
        /// Opens its editor through ShowVendorItemGroupEdit, while the list counterpart uses
        /// ShowVendorGroupList.
        /// </summary>
        public DelegateCommand ShowNewVendorGroupCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowNewVendorGroupCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowVendorItemGroupEdit();
                });
            }
        }

        /// <summary>
        /// Customer type editor, opened with Id cleared.
        /// </summary>
        public DelegateCommand ShowCustomerTypeEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerTypeEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowCustomerTypeEdit();
                });
            }
        }

        public DelegateCommand ShowPackageUnitListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPackageUnitListCommand, _explorer.ShowPackageUnitList);
            }
        }

        public DelegateCommand ShowTruckTypeListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowTruckTypeListCommand, _explorer.ShowTruckTypeList);
            }
        }

        /// <summary>
        /// Truck type editor for a new entry.
        /// </summary>
        public DelegateCommand ShowTruckTypeEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowTruckTypeEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowTruckTypeEdit();
                });
            }
        }
        public DelegateCommand ShowZoneListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowZoneListCommand, _explorer.ShowZoneList);
            }
        }

        /// <summary>
        /// Zone editing goes through ShowZoneEditDialog rather than a ShowZoneEdit method. Id is
        /// cleared first, as with the other editors.
        /// </summary>
        public DelegateCommand ShowZoneEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowZoneEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    _explorer.ShowZoneEditDialog();
                });
            }
        }

        /// <summary>
        /// Tag lists for every document type share ShowDocumentTagList, and InputParameter carries
        /// the BusinessObjectType. This one passes no caption, while each of the other tag lists
        /// passes a caption string.
        /// </summary>
        public DelegateCommand ShowBillTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowBillTagListCommand, () =>
                {
                    // InputParameter is written before ShowDocumentTagList runs. Reversing the
                    // order would leave the list call with whichever type an earlier tag command
                    // stored.
                    ViewParams["InputParameter"] = BusinessObjectType.Bill;
                    _explorer.ShowDocumentTagList();

                });
            }
        }

        /// <summary>
        /// Tag edits set two keys: Id is null for a new tag, and InputParameter holds the document
        /// type. ShowDocumentTagEditDialog receives no arguments, so InputParameter is the only
        /// thing these edit commands vary between document types.
        /// </summary>
        public DelegateCommand ShowBillTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowBillTagEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = BusinessObjectType.Bill;
                    _explorer.ShowDocumentTagEditDialog();
                });
            }
        }

        /// <summary>
        /// Purchase orders reuse the shared list with PurchaseOrder as InputParameter, and pass a
        /// literal caption string.
        /// </summary>
        public DelegateCommand ShowPurchaseOrderTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPurchaseOrderTagListCommand, () =>
                {
                    ViewParams["InputParameter"] = BusinessObjectType.PurchaseOrder;
                    _explorer.ShowDocumentTagList("Purchase Order Tags");
                });
            }
        }

        /// <summary>
        /// Same two-key setup as the bill tag editor, with PurchaseOrder as the type.
        /// </summary>
        public DelegateCommand ShowPurchaseOrderTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowPurchaseOrderTagEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = BusinessObjectType.PurchaseOrder;
                    _explorer.ShowDocumentTagEditDialog();
                });
            }
        }

        /// <summary>
        /// Sale order tags follow the purchase order pattern with SaleOrder and their own caption.
        /// </summary>
        public DelegateCommand ShowSaleOrderTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSaleOrderTagListCommand, () =>
                {
                    ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
                    _explorer.ShowDocumentTagList("Sale Order Tags");
                });
            }
        }

        /// <summary>
        /// Sale order tag editor: Id is cleared and SaleOrder is stored before the shared dialog
        /// opens.
        /// </summary>
        public DelegateCommand ShowSaleOrderTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowSaleOrderTagEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
                    _explorer.ShowDocumentTagEditDialog();
                });
            }
        }

        /// <summary>
        /// Ship order tags use ShipOrder as InputParameter on the shared list.
        /// </summary>
        public DelegateCommand ShowShipOrderTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowShipOrderTagListCommand, () =>
                {
                    ViewParams["InputParameter"] = BusinessObjectType.ShipOrder;
                    _explorer.ShowDocumentTagList("Ship Order Tags");
                });
            }
        }

        /// <summary>
        /// Ship order tag editor, with the same key order as the other tag editors.
        /// </summary>
        public DelegateCommand ShowShipOrderTagEditCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowShipOrderTagEditCommand, () =>
                {
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = BusinessObjectType.ShipOrder;
                    _explorer.ShowDocumentTagEditDialog();
                });
            }
        }

        /// <summary>
        /// Vendor credit tags use the shared list with VendorCredit and a caption.
        /// </summary>
        public DelegateCommand ShowVendorCreditTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowVendorCreditTagListCommand, () =>
                {
                    ViewParams["InputParameter"] = BusinessObjectType.VendorCredit;
                    _explorer.ShowDocumentTagList("Vendor Credit Tags");
                });
            }
        }

        /// <summary>
        /// Customer credit tags use the shared list with CustomerCredit and their own caption.
        /// </summary>
        public DelegateCommand ShowCustomerCreditTagListCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowCustomerCreditTagListCommand, () =>
                {
                    ViewParams["InputParameter"] = BusinessObjectType.CustomerCredit;
                    _explorer.ShowDocumentTagList("Customer Credit Tags");
                });
            }
        }
    }
}
