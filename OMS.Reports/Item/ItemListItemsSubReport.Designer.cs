using DevExpress.XtraReports.UI;

namespace OMS.Reports.Item
{
    public partial class ItemListItemsSubReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrMainTable;
        private XRTableRow trValues;
        private XRTableCell xrTableItemSKUValue;
        private XRTableCell xrTableItemImageValue;
        private XRTableCell xrTableItemNameValue;
        private XRTableCell xrTableItemDescriptionValue;
        private XRTableCell xrTableItemKeywordsValue;
        private XRTableCell xrTableItemFlagsValue;
        private XRTableCell xrTableItemDepartmentValue;
        private XRTableCell xrTableItemCategoryValue;
        private XRTableCell xrTableItemBrandValue;
        private XRTableCell xrTableItemSafetyStockValue;
        private XRTableCell xrTableItemInStockValue;
        private XRTableCell xrTableItemAllocatedValue;
        private XRTableCell xrTableItemAvailableInStockValue;
        private XRTableCell xrTableItemSalePriceAValue;
        private XRTableCell xrTableItemSalePriceBValue;
        private XRTableCell xrTableItemSalePriceCValue;
        private XRTableCell xrTableItemCostValue;
        private XRPictureBox pbItemImage;
        private XRBarCode bcItemBarcode;
        private XRRichText rtDescription;
        private XRTable xrHeaderTable;
        private XRTableRow trTitles;
        private XRTableCell xrTableItemSKUHeader;
        private XRTableCell xrTableItemImageHeader;
        private XRTableCell xrTableItemNameHeader;
        private XRTableCell xrTableItemDescriptionHeader;
        private XRTableCell xrTableItemKeywordsHeader;
        private XRTableCell xrTableItemFlagsHeader;
        private XRTableCell xrTableItemDepartmentHeader;
        private XRTableCell xrTableItemCategoryHeader;
        private XRTableCell xrTableItemBrandHeader;
        private XRTableCell xrTableItemSafetyStockHeader;
        private XRTableCell xrTableItemInStockHeader;
        private XRTableCell xrTableItemAllocatedHeader;
        private XRTableCell xrTableItemAvailableInStockHeader;
        private XRTableCell xrTableItemSalePriceAHeader;
        private XRTableCell xrTableItemSalePriceBHeader;
        private XRTableCell xrTableItemSalePriceCHeader;
        private XRTableCell xrTableItemCostHeader;

        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Item.ItemListItemsSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            GroupHeader1 = initializer.GetControl<GroupHeaderBand>("GroupHeader1");
            xrMainTable = initializer.GetControl<XRTable>("xrMainTable");
            trValues = initializer.GetControl<XRTableRow>("trValues");
            xrTableItemSKUValue = initializer.GetControl<XRTableCell>("xrTableItemSKUValue");
            xrTableItemImageValue = initializer.GetControl<XRTableCell>("xrTableItemImageValue");
            xrTableItemNameValue = initializer.GetControl<XRTableCell>("xrTableItemNameValue");
            xrTableItemDescriptionValue = initializer.GetControl<XRTableCell>("xrTableItemDescriptionValue");
            xrTableItemKeywordsValue = initializer.GetControl<XRTableCell>("xrTableItemKeywordsValue");
            xrTableItemFlagsValue = initializer.GetControl<XRTableCell>("xrTableItemFlagsValue");
            xrTableItemDepartmentValue = initializer.GetControl<XRTableCell>("xrTableItemDepartmentValue");
            xrTableItemCategoryValue = initializer.GetControl<XRTableCell>("xrTableItemCategoryValue");
            xrTableItemBrandValue = initializer.GetControl<XRTableCell>("xrTableItemBrandValue");
            xrTableItemSafetyStockValue = initializer.GetControl<XRTableCell>("xrTableItemSafetyStockValue");
            xrTableItemInStockValue = initializer.GetControl<XRTableCell>("xrTableItemInStockValue");
            xrTableItemAllocatedValue = initializer.GetControl<XRTableCell>("xrTableItemAllocatedValue");
            xrTableItemAvailableInStockValue = initializer.GetControl<XRTableCell>("xrTableItemAvailableInStockValue");
            xrTableItemSalePriceAValue = initializer.GetControl<XRTableCell>("xrTableItemSalePriceAValue");
            xrTableItemSalePriceBValue = initializer.GetControl<XRTableCell>("xrTableItemSalePriceBValue");
            xrTableItemSalePriceCValue = initializer.GetControl<XRTableCell>("xrTableItemSalePriceCValue");
            xrTableItemCostValue = initializer.GetControl<XRTableCell>("xrTableItemCostValue");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
            bcItemBarcode = initializer.GetControl<XRBarCode>("bcItemBarcode");
            rtDescription = initializer.GetControl<XRRichText>("rtDescription");
            xrHeaderTable = initializer.GetControl<XRTable>("xrHeaderTable");
            trTitles = initializer.GetControl<XRTableRow>("trTitles");
            xrTableItemSKUHeader = initializer.GetControl<XRTableCell>("xrTableItemSKUHeader");
            xrTableItemImageHeader = initializer.GetControl<XRTableCell>("xrTableItemImageHeader");
            xrTableItemNameHeader = initializer.GetControl<XRTableCell>("xrTableItemNameHeader");
            xrTableItemDescriptionHeader = initializer.GetControl<XRTableCell>("xrTableItemDescriptionHeader");
            xrTableItemKeywordsHeader = initializer.GetControl<XRTableCell>("xrTableItemKeywordsHeader");
            xrTableItemFlagsHeader = initializer.GetControl<XRTableCell>("xrTableItemFlagsHeader");
            xrTableItemDepartmentHeader = initializer.GetControl<XRTableCell>("xrTableItemDepartmentHeader");
            xrTableItemCategoryHeader = initializer.GetControl<XRTableCell>("xrTableItemCategoryHeader");
            xrTableItemBrandHeader = initializer.GetControl<XRTableCell>("xrTableItemBrandHeader");
            xrTableItemSafetyStockHeader = initializer.GetControl<XRTableCell>("xrTableItemSafetyStockHeader");
            xrTableItemInStockHeader = initializer.GetControl<XRTableCell>("xrTableItemInStockHeader");
            xrTableItemAllocatedHeader = initializer.GetControl<XRTableCell>("xrTableItemAllocatedHeader");
            xrTableItemAvailableInStockHeader = initializer.GetControl<XRTableCell>("xrTableItemAvailableInStockHeader");
            xrTableItemSalePriceAHeader = initializer.GetControl<XRTableCell>("xrTableItemSalePriceAHeader");
            xrTableItemSalePriceBHeader = initializer.GetControl<XRTableCell>("xrTableItemSalePriceBHeader");
            xrTableItemSalePriceCHeader = initializer.GetControl<XRTableCell>("xrTableItemSalePriceCHeader");
            xrTableItemCostHeader = initializer.GetControl<XRTableCell>("xrTableItemCostHeader");
        }
    }
}
