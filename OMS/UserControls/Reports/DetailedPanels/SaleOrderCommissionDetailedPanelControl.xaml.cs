/*
 * Code-behind for the sale order commission detail grid. It adjusts the columns that the DataGrid
 * generates from DataRowView items, and it turns a double-click on a row into an open-order
 * command on the view model. The double-click reads the row's raw values by position, so the order
 * id and type are still available even though their columns are hidden.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

namespace OMS.UserControls.Reports.DetailedPanels
{
    public partial class SaleOrderCommissionDetailedPanelControl
    {
        public SaleOrderCommissionDetailedPanelControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Fires once per generated column. OrderId and OrderType are cancelled, so they are not
        /// shown. Decimal columns get the currency total format, and the "Order #" column is drawn
        /// in a fixed color.
        /// </summary>
        private void DataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.PropertyName == "OrderId" || e.PropertyName == "OrderType")
            {
                e.Cancel = true;
            }

            if (e.PropertyType == typeof(decimal))
            {
                (e.Column as DataGridTextColumn)!.Binding.StringFormat = RoundConstants.TotalWithCurrencySymbolStringFormat;
            }

            if (e.PropertyName == "Order #")
            {
                (e.Column as DataGridTextColumn)!.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1F8CBA"));
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender == null) return;

            // Only a double-click with exactly one selected row continues. With zero or several
            // selected rows, nothing happens.
            if (sender is not DataGrid {SelectedItems.Count: 1} dataGrid) return;
            var row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;

            var viewModel = DataContext as SalesByItemSummaryReportCommissionDetailedViewModel;
            var rowItemArray = ((DataRowView) row!.Item).Row.ItemArray;

            // Position 0 is read as the id and position 1 as the business object type. For
            // example, a row starting with id 42 and a defined type value opens order 42 with that
            // type. A null or DBNull in either position, or a type value the enum does not define,
            // opens nothing.
            var id = rowItemArray.FirstOrDefault();
            if (rowItemArray[1] is not null and not DBNull && Enum.IsDefined(typeof(BusinessObjectType), rowItemArray[1])
                                        && id is not null and not DBNull)
            {
                var type = (BusinessObjectType)Enum.ToObject(typeof(BusinessObjectType), rowItemArray[1]);
                viewModel!.OpenOrderCommand.Execute(new NameDto { Id = (long)id, BusinessObjectType = type });
            }
        }
    }
}
