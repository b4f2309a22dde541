using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using OMS.Domain.Models.ItemReceipt;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    /// <summary>
    /// The item receipt's grid of lines as the line editing sees it: setting an item on a line
    /// either keeps the line as it is or, for a master item with child items, turns it into a group
    /// whose sub lines are the child items.
    /// </summary>
    public class ItemReceiptEditGridViewModel
    {
        private readonly ItemReceiptViewModel _receipt;

        public ItemReceiptEditGridViewModel(ItemReceiptViewModel receipt)
        {
            _receipt = receipt;
        }

        /// <summary>
        /// Places the line's item in the grid and returns the row that now shows it: the line
        /// itself, or the header of the group built for a master item.
        /// </summary>
        public ItemReceiptItemViewModel SetItem(ItemReceiptItemViewModel line)
        {
            var item = line.SelectedItem;
            var children = item?.ChildItemReceipts;

            if (item?.AdditionalInfo?.ItemParentType != ItemParentType.MasterItem || children == null || children.Count == 0
                || line is ItemReceiptGroupItemViewModel || line is ItemReceiptGroupSubItemViewModel)
            {
                line.RaisePropertyChanged(nameof(line.SelectedItem));
                return line;
            }

            var index = _receipt.OrderItems.IndexOf(line);

            var header = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupItemViewModel>();
            header.ParentViewModel = _receipt;
            line.Model.Item = item;
            header.Map(line.Model, item, true);

            var rows = new System.Collections.Generic.List<ItemReceiptItemViewModel> { header };
            foreach (var child in children)
            {
                var subItem = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupSubItemViewModel>();
                subItem.ParentViewModel = _receipt;
                subItem.HeaderItem = header;
                var childModel = new ItemReceiptItemModel { Item = child, ItemId = child.Id, GroupId = line.Model.Id };
                subItem.Map(childModel, child, false);
                header.GroupItems.Add(subItem);
                rows.Add(subItem);
            }

            var footer = DependencyLocatorBase.DependencyContainer.Resolve<ItemReceiptGroupFooterItemViewModel>();
            footer.ParentViewModel = _receipt;
            footer.HeaderItem = header;
            header.FooterItem = footer;
            rows.Add(footer);

            header.GroupViewModel = new ItemReceiptMasterItemGroupViewModel(header);

            if (index >= 0)
            {
                _receipt.OrderItems.RemoveAt(index);
                foreach (var row in rows)
                {
                    _receipt.OrderItems.Insert(index++, row);
                }
            }

            _receipt.UpdateRowNumbers();

            return header;
        }
    }

    /// <summary>
    /// The child lines of a master item's group.
    /// </summary>
    public class ItemReceiptMasterItemGroupViewModel
    {
        public ItemReceiptMasterItemGroupViewModel(ItemReceiptGroupItemViewModel header)
        {
            ChildOrderItems = CollectionViewSource.GetDefaultView(header.GroupItems);
        }

        /// <summary>
        /// Whether the child lines are edited in a window of their own rather than in the grid;
        /// they are edited in the grid.
        /// </summary>
        public bool DisplayInNewWindow { get; set; }

        public ICollectionView ChildOrderItems { get; }

        /// <summary>
        /// The child line being received.
        /// </summary>
        public ItemReceiptGroupSubItemViewModel SelectedReceive { get; set; }
    }
}
