/*
 * Builds the items control's XAML content on Loaded, sets column width rules, and, for a
 * SaleOrderViewModel whose UseExpenses is true, adds an expenses control into ExpensesTab. The
 * DataContextChanged handler detaches itself on its first call and is also called directly when
 * the view model was set before the content existed. Grid layout changes are passed on to the
 * column-resize manager.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.Behaviors;
using OMS.Controls.Managers;
using OMS.UserControls.Orders.SaleOrder.SaleOrderControlAggregators;
using OMS.View.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit;

namespace OMS.UserControls.Orders.SaleOrder
{
    /// <summary>
    /// Interaction logic for SaleOrderItemsControl.xaml
    /// </summary>
    public partial class SaleOrderItemsControl : UserControl
    {
        private readonly IDelayedUiInitializer _delayedUiInitializer;

        /// <summary>
        /// Set only after the add has completed, so later ApplyExpenses calls on this instance skip
        /// adding the expenses control again.
        /// </summary>
        bool _expensesWasAdded = false;
        
        public static readonly DependencyProperty WindowControlProperty =
            DependencyProperty.Register(nameof(WindowControl), typeof(object), typeof(SaleOrderItemsControl),
                new PropertyMetadata(null));

        private readonly GridColumnResizeManager _gridColumnResizeManager;

        public SaleOrderItemsControl()
        {
            _delayedUiInitializer = new DelayedUiInitializer();
            _gridColumnResizeManager = new GridColumnResizeManager();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DelayedInitializeComponent().Forget();
        }

        /// <summary>
        /// The column rules refer to ItemNameColumn and DescriptionColumn, which exist only after
        /// InitializeComponent; the pairs are 0.7 and 2.0 star widths and 110 and 240 fixed widths.
        /// </summary>
        protected Task DelayedInitializeComponent()
        {
            InitializeComponent();
            _gridColumnResizeManager.InitStarRules(new GridColumnWidth(0.7, GridColumnUnitType.Star), new GridColumnWidth(2.0, GridColumnUnitType.Star));
            _gridColumnResizeManager.InitResizableRules(new GridColumnWidth(110), new GridColumnWidth(240));
            // The data context was bound before InitializeComponent subscribed to its change.
            if (DataContext is SaleOrderViewModel)
            {
                SaleOrderItemsControl_DataContextChanged(this, default);
            }

            PostLoadContent().Forget();
            return Task.CompletedTask;
        }

        public async Task PostLoadContent(int delay = 1000)
        {
        }

        private void SaleOrderItemsControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Once detached, later DataContext changes are not observed, so a view model assigned
            // afterwards gets no expenses control from this path.
            DataContextChanged -= SaleOrderItemsControl_DataContextChanged;
            if (DataContext is SaleOrderViewModel vm)
            {
                ApplyExpenses(vm).Forget();
            }
        }

        private async Task ApplyExpenses(SaleOrderViewModel vm, int delay = 1000)
        {
            if (vm?.UseExpenses == true)
            {
                if (!_expensesWasAdded)
                {
                    await _delayedUiInitializer.AddToBorder<SaleOrderItems_Expenses>(ExpensesTab, delay);
                    _expensesWasAdded = true;
                }
            }

        }
        public object WindowControl
        {
            get { return GetValue(WindowControlProperty); }
            set { SetValue(WindowControlProperty, value); }
        }

        private void DxGridLayoutBehavior_OnLayoutChanged(object sender, DxGridLayoutBehavior.MyEventArgs e)
        {
            _gridColumnResizeManager.Calculate(sender, e, ItemNameColumn, DescriptionColumn);
        }
    }
}
