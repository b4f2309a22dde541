/*
 * Moves the bill-of-materials panel between two hosts when its button is clicked. After the view
 * model's ShowBomInSeparateTabCommand runs, a new WorkOrderBillOfMaterialsControl goes into
 * BillOfMaterialsTabMainGrid if IsBillOfMaterialsTabVisible is true, otherwise into
 * BillOfMaterialsInfoTabWrapper.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.WorkOrder.ProductionLine;

namespace OMS.UserControls.Workorder.ProductionLine
{
    /// <summary>
    /// Interaction logic for WorkOrderControl.xaml
    /// </summary>
    public partial class WorkOrderControl
    {
        public WorkOrderControl()
        {
            InitializeComponent();
        }

        private void BillOfMaterialButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Nothing happens when the data context is not a WorkOrderEditViewModel.
            if (DataContext is WorkOrderEditViewModel viewModel)
            {
                // The command runs before IsBillOfMaterialsTabVisible is read, so the branch below
                // sees the state the command left.
                viewModel.ShowBomInSeparateTabCommand.Execute(null);

                var bomPanel = new WorkOrderBillOfMaterialsControl();

                if (viewModel.IsBillOfMaterialsTabVisible)
                {
                    Grid.SetRow(bomPanel, 0);
                    BillOfMaterialsTabMainGrid.Children.Add(bomPanel);
                    // Clearing the wrapper removes the panel shown in the info tab.
                    BillOfMaterialsInfoTabWrapper.Child = null;
                }
                else
                {
                    BillOfMaterialsInfoTabWrapper.Child = bomPanel;

                    // Only the first panel of this type found in the grid is removed; the grid's
                    // other children stay.
                    var foundedBom = BillOfMaterialsTabMainGrid.Children
                        .OfType<WorkOrderBillOfMaterialsControl>()
                        .FirstOrDefault();

                    if (foundedBom is not null)
                    {
                        BillOfMaterialsTabMainGrid.Children.Remove(foundedBom);
                    }
                }
            }
        }
    }
}
