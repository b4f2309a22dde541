/*
 * Builds the list of QuickBooks sync processes shown in one dashboard block. Each Map method takes
 * the full set of process models, keeps those whose Name falls in one of the
 * QuickbooksProcessConstants name sets, stores the result in Items and raises a change
 * notification for Items so bound views refresh. The customer, items and others mappings also
 * narrow each kept model's Exceptions and NeedResyncFromQbtoOMS lists to the rows that belong to
 * that process. They write the narrowed lists back onto the same model objects the caller passed
 * in. Each Map call replaces Items entirely.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.Utils.Constants;

namespace OMS.ViewModels.Dashboard.Quickbooks
{
    public class QuickbooksDashboardBlockViewModel : BaseViewModel
    {
        /// <summary>
        /// Held through WeakReferenceEx rather than as a plain reference; the getter yields null
        /// until a parent has been assigned.
        /// </summary>
        private WeakReferenceEx<DashboardViewModel> _parentViewModel;
        private string _blockTitle;
        /// <summary>
        /// The same three values GetCheckTypeFromProcessName returns for the Check, Credit Card
        /// Charge and Credit Card Credit rows. MapOthersBlock strips them from the Credit Refund
        /// row so that row does not also list records shown under those customer rows.
        /// </summary>
        private readonly RefundType[] _excludedCheckTypes = new[] { RefundType.CreditCardCharge, RefundType.CreditCardCredit, RefundType.Check };

        public QuickbooksDashboardBlockViewModel(OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger, MireDex.Client.Utils.ViewParams viewParams)
            : base(navigationManager, messenger, viewParams)
        {
        }

        /// <summary>
        /// Holds a deferred query for the vendor, journals and others blocks, evaluated each time
        /// it is enumerated. It holds a materialized list for the customer and items blocks.
        /// </summary>
        public IEnumerable<DashboadQuickbooksProcessModel> Items { get; set; }

        public string BlockTitle
        {
            get { return _blockTitle; }
        }

        public DashboardViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<DashboardViewModel>(value);
            }
        }


        public void MapCustomerBlock(IEnumerable<DashboadQuickbooksProcessModel> items)
        {
            // ToList materializes the rows, so the loop below edits the same objects that end up
            // in Items.
            var customerProcesses = items.Where(x => QuickbooksProcessConstants.CustomerProcesses.Contains(x.Name)).ToList();
            foreach (var item in customerProcesses)
            {
                // Only Check, Credit Card Charge and Credit Card Credit map to a type; any other
                // customer process stays in Items with its lists untouched.
                item.CheckType = GetCheckTypeFromProcessName(item.Name);

                if (!item.CheckType.HasValue)
                    continue;

                // Example: on the Check row, an exception with CheckType CreditCardCharge is
                // dropped and one with CheckType Check is kept. The Any() guard leaves null or
                // empty lists as they are.
                if (item.Exceptions != null && item.Exceptions.Any())
                {
                    item.Exceptions = item.Exceptions.Where(ex => ex.CheckType == item.CheckType).ToList();
                }

                if (item.NeedResyncFromQbtoOMS != null && item.NeedResyncFromQbtoOMS.Any())
                {
                    item.NeedResyncFromQbtoOMS = item.NeedResyncFromQbtoOMS.Where(rec => rec.CheckType == item.CheckType).ToList();
                }
            }
            Items = customerProcesses;
            RaisePropertyChanged("Items");
        }

        public void MapVendorBlock(IEnumerable<DashboadQuickbooksProcessModel> items)
        {
            // There is no per-row filtering here: vendor rows keep their exception and resync
            // lists as supplied.
            Items = items.Where(x => QuickbooksProcessConstants.VendorProcesses.Contains(x.Name));
            RaisePropertyChanged("Items");
        }

        public void MapItemsBlock(IEnumerable<DashboadQuickbooksProcessModel> items)
        {
            var itemsProcesses = items.Where(x => QuickbooksProcessConstants.ItemsProcesses.Contains(x.Name)).ToList();
            foreach (var item in itemsProcesses)
            {
                // Unlike the customer block, there is no skip for an unmapped name, so the filter
                // below still runs with the null ItemType such a name yields.
                item.ItemType = GetItemTypeFromProcessName(item.Name);
                if (item.Exceptions != null && item.Exceptions.Any())
                {
                    item.Exceptions = item.Exceptions.Where(ex => ex.ItemType == item.ItemType).ToList();
                }
            }
            Items = itemsProcesses;
            RaisePropertyChanged("Items");
        }

        /// <summary>
        /// Translates the six item process names to ItemType. The string switch is exact and
        /// case-sensitive, so any other spelling gives null.
        /// </summary>
        private ItemType? GetItemTypeFromProcessName(string processName)
        {
            switch (processName)
            {
                case "Item Inventory":
                    return ItemType.InventoryItem;
                case "Item Non Inventory":
                    return ItemType.NonInventoryItem;
                case "Service Item":
                    return ItemType.Service;
                case "Item Group":
                    return ItemType.Group;
                case "Item Inventory Assembly":
                    return ItemType.AssemblyItem;
                case "Item Sales Tax":
                    return ItemType.SalesTaxItem;
                default:
                    return null;
            }
        }

        private RefundType? GetCheckTypeFromProcessName(string processName)
        {
            switch (processName)
            {
                case "Check":
                    return RefundType.Check;
                case "Credit Card Charge":
                    return RefundType.CreditCardCharge;
                case "Credit Card Credit":
                    return RefundType.CreditCardCredit;
                default:
                    return null;
            }
        }

        public void MapOthersBlock(IEnumerable<DashboadQuickbooksProcessModel> items)
        {
            // This is the catch-all block: a process lands here when its name is in none of the
            // four name sets and is not DocumentCheckerProcess. A name added to one of those sets
            // therefore leaves this block automatically.
            var othersProcesses = items.Where(x =>
                !QuickbooksProcessConstants.CustomerProcesses.Contains(x.Name) &&
                !QuickbooksProcessConstants.VendorProcesses.Contains(x.Name) &&
                !QuickbooksProcessConstants.ItemsProcesses.Contains(x.Name) &&
                !QuickbooksProcessConstants.JournalsProcesses.Contains(x.Name) &&
                x.Name != "DocumentCheckerProcess");

            foreach (var item in othersProcesses)
            {
                // Only the Credit Refund row is trimmed; every other row in this block keeps its
                // lists.
                if (item.Name == "Credit Refund")
                {
                    if (item.Exceptions != null)
                    {
                        item.Exceptions = item.Exceptions.Where(ex => !_excludedCheckTypes.Contains(ex.CheckType)).ToList();
                    }
                    if (item.NeedResyncFromQbtoOMS != null && item.NeedResyncFromQbtoOMS.Any())
                    {
                        // Resync records with no CheckType are dropped along with the three
                        // excluded types, while exceptions are filtered on the type alone.
                        item.NeedResyncFromQbtoOMS = item.NeedResyncFromQbtoOMS.Where(
                            rec => rec.CheckType.HasValue && !_excludedCheckTypes.Contains(rec.CheckType.Value)).ToList();
                    }
                }
            }
            // Items keeps the deferred query. The edits made in the loop persist because they were
            // written onto the model objects themselves.
            Items = othersProcesses;
            RaisePropertyChanged("Items");
        }

        public void MapJournalsBlock(IEnumerable<DashboadQuickbooksProcessModel> items)
        {
            // Same pattern as the vendor block, using the journals name set.
            Items = items.Where(x => QuickbooksProcessConstants.JournalsProcesses.Contains(x.Name));
            RaisePropertyChanged("Items");
        }
    }
}
