/*
 * Prints item groups, one per row of its own data source, with each group's items shown in the
 * embedded ItemListItemsSubReport. Before the subreport prints for a row, the row's custom column
 * titles, price level titles and column visibility are copied onto the one subreport instance. The
 * row's items are then bound as the subreport's data source.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Item;

namespace OMS.Reports.Item
{
    public partial class ItemListReport : XtraReport
    {
        public ItemListReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Works on a single subreport instance, so every setting is assigned again for each group.
        /// A missing current row yields an empty item list and null titles.
        /// </summary>
        private void ItemsListSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var subReport = ((XRSubreport)sender).ReportSource as ItemListItemsSubReport;
            var currentReportSource = GetCurrentRow() as ItemDataSourceRow;
            var dataSource = currentReportSource?.Items?.ToList() ?? [];

            subReport.CustomColumnsTitles = currentReportSource?.CustomColumns.ToList() ?? [];
            subReport.PriceLevelATitle = currentReportSource?.PriceLevelATitle;
            subReport.PriceLevelBTitle = currentReportSource?.PriceLevelBTitle;
            subReport.PriceLevelCTitle = currentReportSource?.PriceLevelCTitle;

            // Images are hidden when the row asks for it or when no item has an image stream. This
            // includes an empty item list, since All returns true on an empty sequence. For
            // example, three items all without images hide the image column.
            if (currentReportSource?.HideItemImage == true
                || dataSource.All(x => x.ImageStream == null))
            {
                subReport.HideImage = true;
            }
            else
            {
                subReport.HideImage = false;
            }

            // Hide flags are cleared and set again for every row, so each group shows only
            // its own hidden columns.
            HideColumns(subReport, currentReportSource?.ColumnsToHide);

            // Only this group's items are bound, as a new list built from the row's Items.
            subReport.DataSource = dataSource;
        }

        /// <summary>
        /// Resets every column flag except HideImage, which the caller sets separately, then sets
        /// the flag for each recognized name. Names must match exactly, including case and spacing.
        /// Unknown names are ignored, duplicates have no extra effect, and a null list leaves these
        /// columns visible.
        /// </summary>
        private void HideColumns(ItemListItemsSubReport reportSource, IEnumerable<string>? columnsToHide)
        {
            reportSource.HideSKU = false;
            reportSource.HideName = false;
            reportSource.HideDescription = false;
            reportSource.HideDepartment = false;
            reportSource.HideBrand = false;
            reportSource.HideCategory = false;
            reportSource.HideInStock = false;
            reportSource.HideFlags = false;
            reportSource.HideAllocated = false;
            reportSource.HideAvailableInStock = false;
            reportSource.HideCost = false;
            reportSource.HideLevelPriceA = false;
            reportSource.HideLevelPriceB = false;
            reportSource.HideLevelPriceC = false;
            reportSource.HideSafetyStock = false;

            if (columnsToHide != null)
            {
                foreach (var column in columnsToHide)
                {
                    switch (column)
                    {
                        case "SKU":
                            reportSource.HideSKU = true;
                            break;
                        case "Name":
                            reportSource.HideName = true;
                            break;
                        case "Description":
                            reportSource.HideDescription = true;
                            break;
                        case "Department":
                            reportSource.HideDepartment = true;
                            break;
                        case "Brand":
                            reportSource.HideBrand = true;
                            break;
                        case "Category":
                            reportSource.HideCategory = true;
                            break;
                        case "In Stock":
                            reportSource.HideInStock = true;
                            break;
                        // The display names differ from the flag names here: Dynamic Dictionary
                        // sets HideFlags and, below, Avg COGS sets HideCost.
                        case "Dynamic Dictionary":
                            reportSource.HideFlags = true;
                            break;
                        case "Allocated":
                            reportSource.HideAllocated = true;
                            break;
                        case "Available":
                            reportSource.HideAvailableInStock = true;
                            break;
                        case "Avg COGS":
                            reportSource.HideCost = true;
                            break;
                        case "Price Level A":
                            reportSource.HideLevelPriceA = true;
                            break;
                        case "Price Level B":
                            reportSource.HideLevelPriceB = true;
                            break;
                        case "Price Level C":
                            reportSource.HideLevelPriceC = true;
                            break;
                        case "Safety Stock":
                            reportSource.HideSafetyStock = true;
                            break;
                    }
                }
            }
        }
    }
}
