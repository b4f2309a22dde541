using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Domain.Models.Vendor;
using System.Linq;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Vendor;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// Reload, totals and pass-through members of the item receipt, for their callers
    /// (the save, scan and checklist paths, the item rows, the blank-line and group-line inserts,
    /// and the AddNewVendor and ShowAllocation commands).
    /// </summary>
    public partial class ItemReceiptViewModel
    {
        public List<BrandDto> SelectedBrands => Model.Brands;

        public List<NameDescriptionDto> SelectedCategories => Model.Categories;

        public bool IsDropShipMode => Model.IsDropShipMode;

        /// <summary>
        /// Reloads the receipt from the server by its id and recomputes the totals.
        /// </summary>
        private async Task RefreshInternal()
        {
            Wait(true);

            await _itemReceiptInitManager.Init(this, Id);

            UpdateTotal();

            Wait(false);
        }

        /// <summary>
        /// Shows the delivery totals of the transaction panel; the case and pallet rows follow the
        /// matching grid columns.
        /// </summary>
        public async Task InitDeliveryTotals()
        {
            if (TransactionPanel?.DeliveryTotals == null)
            {
                return;
            }

            TransactionPanel.ShowDeliveryTotals = true;

            TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
            TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();

            await TransactionPanel.DeliveryTotals.Initialize();

            UpdateTotal();
        }

        /// <summary>
        /// The totals are computed from the rows; this tells the view to read them again after a
        /// row's quantity, cost or amount changes.
        /// </summary>
        public void UpdateTotal()
        {
            RaisePropertyChanged(() => ReceivingQtyTotal);
            RaisePropertyChanged(() => ReceivedQtyTotal);
            RaisePropertyChanged(() => OriginalQtyTotal);
            RaisePropertyChanged(() => CartonTotal);
            RaisePropertyChanged(() => OriginalTotal);
            RaisePropertyChanged(() => TotalCogs);
            RaisePropertyChanged(() => TotalSales);
            RaisePropertyChanged(() => TotalNet);
            RaisePropertyChanged(() => TotalNetPercent);
        }

        /// <summary>
        /// Creates a blank entry line, in the same way the dimension rows are created. It is added
        /// to the lines only when needAdd is set; the init manager collects several and adds them
        /// at once.
        /// </summary>
        public ItemReceiptItemViewModel AddNewEmptyItem(bool needAdd = false)
        {
            var emptyItem = Initialize<ItemReceiptItemViewModel>();
            emptyItem.ParentViewModel = this;
            emptyItem.IsEmptyItem = true;
            emptyItem.CanChangeItem = !Model.FromProduction && !IsView && !Model.FromTransfer;

            if (needAdd)
            {
                Items.Add(emptyItem);
            }

            return emptyItem;
        }

        /// <summary>
        /// The base order screen asks each screen for its own blank row type.
        /// </summary>
        protected override ItemReceiptItemViewModel AddNewEmptyOrderItemInternal(bool needAdd)
        {
            return AddNewEmptyItem(needAdd);
        }

        /// <summary>
        /// A blank line inside a group; the caller sets its header and inserts it.
        /// </summary>
        private ItemReceiptGroupSubItemViewModel InitEmptyGroupSubItem()
        {
            var emptyItem = Initialize<ItemReceiptGroupSubItemViewModel>();
            emptyItem.ParentViewModel = this;
            emptyItem.IsEmptyItem = true;

            return emptyItem;
        }

        /// <summary>
        /// Opens the allocation panel for the saved lines of the receipt. Rows without an Id are
        /// left out of the allocation request.
        /// </summary>
        private void ShowAllocation()
        {
            if (Model?.Id is null)
            {
                return;
            }

            var itemList = Items.Where(x => x.Model.Id != null).ToList();

            ViewParams["InputParameter"] = new LoadOrderAllocationInfoParam
            {
                Id = Model.Id!.Value,
                DescriptionItems = itemList.Select(x => new LoadOrderAllocationInfoParamItemModel
                {
                    Id = x.Model.Id,
                    Description = x.Model.Item?.Description
                }).ToList(),
                Ids = new IdsModel
                {
                    Ids = itemList.Select(x => x.Model.Id!.Value).Distinct().ToList()
                }
            };

            OrderAllocationPanelViewModel.Show();
        }

        /// <summary>
        /// Opens the new-vendor form with the typed name. A saved vendor becomes the receipt's
        /// vendor; a cancelled form changes nothing.
        /// </summary>
        private async Task<bool> AddNewVendor(string vendorName)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorName;

            if (_navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>() is not { } vendor)
            {
                return false;
            }

            SelectedVendor = new VendorListDto
            {
                Id = vendor.Id,
                Name = vendor.DisplayName
            };

            return true;
        }
    }
}
