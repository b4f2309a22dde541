/*
 * Detail panel that hosts a BillItemListViewModel so the user can pick bill items; on save, the
 * chosen models go back through ViewParams. InitData sets up the inner list only while it is not
 * yet initialized. It applies the item types and bill statuses from the model, or defaults, and
 * then starts initialization without awaiting it. ClearDataInternal empties the inner list;
 * DestroyInternal destroys it and drops the reference, after which CanSave returns false.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Remote.Services.Orders.Bill;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Bill.List.DetailedPanels.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using System.Threading.Tasks;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using System.Windows;
using OMS.Domain.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Remote.Services.Dictionaries;
using OMS.Models.Shared.DocumentTag;
using OMS.ViewModels.Bill.Helpers;
using OMS.Domain.Models.DocumentTags;
using OMS.ViewModels.Bill.List.Consignments;
using System.Linq.Expressions;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Bill.List.DetailedPanels;

public class BillItemsListDetailedPanelViewModel : DetailedPanelViewModel<BillItemsListDetailedPanelModel>
{
    public BillItemsListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, BillItemListViewModel billItemListViewModel)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        BillItemList = billItemListViewModel;
    }

    public BillItemListViewModel BillItemList { get; private set; }

    protected override void InitData(BillItemsListDetailedPanelModel param)
    {
        this.Model = param;

        // Later InitData calls only replace Model; the list keeps the settings from the call that
        // first initialized it.
        if (!BillItemList.IsInitialized)
        {
            BillItemList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;

            // A null list and an empty list both fall back to Material, Package and AssemblyItem.
            if (this.Model.ItemTypes != null && this.Model.ItemTypes.Count > 0)
            {
                BillItemList.ExternalItemTypes = this.Model.ItemTypes;
            }
            else
            {
                BillItemList.ExternalItemTypes = new List<ItemType>()
                {
                    ItemType.Material,
                    ItemType.Package,
                    ItemType.AssemblyItem,
                };
            }

            // As with item types, null or empty statuses fall back to the four bill types below.
            if (this.Model.BillStatuses != null && this.Model.BillStatuses.Count > 0)
            {
                BillItemList.ExternalStatuses = this.Model.BillStatuses;
            }
            else
            {
                BillItemList.ExternalStatuses = new List<BillType>()
                {
                    BillType.EnteredBill,
                    BillType.ReceivedBill,
                    BillType.OrderBill,
                    BillType.ClosedBill,
                };
            }

            // The parent link is set before Initialize starts.
            BillItemList.ParentViewModel = this;
            BillItemList.Initialize().Forget();
        }
    }

    protected override void ClearDataInternal()
    {
        // Runs only on an initialized list: it removes the rows, marks it empty and runs its
        // clear-filter command.
        if (BillItemList != null && BillItemList.IsInitialized)
        {
            BillItemList.Items?.Clear();
            BillItemList.NoItems = true;
            BillItemList.ClearFilterCommand?.Execute(null);
        }
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (BillItemList != null)
        {
            BillItemList.Destroy();
            // After this, CanSave returns false and ClearDataInternal skips the list.
            BillItemList = null;
        }
    }

    protected override bool CanSave()
    {
        if (BillItemList?.Items == null)
        {
            return false;
        }

        // Saving is allowed once at least one row is ticked.
        return BillItemList.Items.Count(x => x.Selected) > 0;
    }

    protected override Task Save()
    {
        var selectedItems = BillItemList.Items
                                .Where(x => x.Selected)
                                .ToList();

        if (selectedItems.Count > 0)
        {
            // The selected rows' models are stored under "OutputParameter" only when at least one
            // is selected; otherwise the key is left untouched.
            ViewParams["OutputParameter"] = selectedItems
                        .Select(x => x.Model)
                        .ToList();
        }

        return base.Save();
    }
}
