/*
 * Hosts the point-of-sale tabs, showing the one the view model selects, and switches between a
 * wide Style layout and a narrow Window layout as the width changes. The current layout lives in
 * _currentState. OnSizeChanged updates it and pushes the same state to PosTab and KioskPanel. A
 * categories panel toggles open and shut on mouse down.
 */
using System.Windows;
using System.Windows.Input;
using OMS.Domain.Enums;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Attributes;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.SaleOrder.PointOfSale;
using Button = System.Windows.Controls.Button;
using Key = System.Windows.Input.Key;
using SizeChangedEventArgs = System.Windows.SizeChangedEventArgs;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale
{
    [OfflineAccess]
    public partial class NewPointOfSaleWindow : BaseChildControl
    {
        /// <summary>
        /// Tracks whether CategoriesPanel is visible. Only OpenCategories and CloseCategories
        /// change it, so the toggle stays in step with the panel.
        /// </summary>
        private bool _categoriesOpened;

        /// <summary>
        /// Starts as Style, matching the kiosk control's default State, so the first resize only
        /// acts if it crosses into the narrow layout.
        /// </summary>
        private ControlState _currentState = ControlState.Style;

        public NewPointOfSaleWindow()
        {
            InitializeComponent();
            SizeChanged += OnSizeChanged;
            // DataContext is checked once, right after InitializeComponent. A view model assigned
            // later gets no subscription and no tab switching.
            if (DataContext is PointOfSaleGeneralViewModel viewModel)
            {
                viewModel.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(viewModel.SelectedTab)) ShowSelectedTab(viewModel.SelectedTab); };
                // Applies the initial tab now, since no change event has fired yet.
                ShowSelectedTab(viewModel.SelectedTab);
            }
        }

        /// <summary>
        /// Shows the tab that the Tabs menu selected and hides the others; the point of sale's start
        /// selects its order items, and the orders list serves the orders, drafts and hold tabs.
        /// </summary>
        private void ShowSelectedTab(PointOfSaleTabMenu tab)
        {
            // For example, OrderItems shows PosTab and LoadDrafts shows OrdersTab. A value matched
            // by none of these checks collapses every tab.
            PosTab.Visibility = Shown(tab is PointOfSaleTabMenu.PointOfSale or PointOfSaleTabMenu.OrderItems);
            OrdersTab.Visibility = Shown(tab is PointOfSaleTabMenu.LoadOrders or PointOfSaleTabMenu.LoadDrafts or PointOfSaleTabMenu.LoadHold);
            OfflineOrdersTab.Visibility = Shown(tab == PointOfSaleTabMenu.OfflineOrders);
            OpenOrdersTab.Visibility = Shown(tab == PointOfSaleTabMenu.LoadOpenOrders);
            SoldQtyTab.Visibility = Shown(tab == PointOfSaleTabMenu.SoldQty);
            SalesByItemDetailTab.Visibility = Shown(tab == PointOfSaleTabMenu.SalesByItemDetail);
            GiftCardsTab.Visibility = Shown(tab == PointOfSaleTabMenu.GiftCards);
            VouchersTab.Visibility = Shown(tab == PointOfSaleTabMenu.Vouchers);
        }

        /// <summary>
        /// Collapsed rather than Hidden, so hidden tabs take up no layout space.
        /// </summary>
        private static Visibility Shown(bool shown) => shown ? Visibility.Visible : Visibility.Collapsed;

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (_currentState == ControlState.Style) return;
        }

        private void OpenCategoriesGridOnMouseDown(object sender, RoutedEventArgs e)
        {
            if (_categoriesOpened)
            {
                CloseCategories();
                return;
            }

            OpenCategories();
        }

        /// <summary>
        /// Shows the categories panel over the point of sale.
        /// </summary>
        private void OpenCategories()
        {
            CategoriesPanel.Visibility = Visibility.Visible;
            _categoriesOpened = true;
        }

        /// <summary>
        /// Hides the categories panel again.
        /// </summary>
        private void CloseCategories()
        {
            CategoriesPanel.Visibility = Visibility.Collapsed;
            _categoriesOpened = false;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With DefaultMinWidth 800, a width under 1000 selects Window and 1000 or more selects
            // Style. When DefaultMinWidth is null, the Style branch is always taken. The inner
            // state checks make each branch act only on a transition, not on every resize.
            if ((ActualWidth < DefaultMinWidth + 200 && DefaultMinWidth != null))
            {
                if (_currentState != ControlState.Window)
                {
                    _currentState = ControlState.Window;
                    PosTab.State = ControlState.Window;
                    KioskPanel.State = ControlState.Window;
                    // The narrow layout hides the merchant info block by giving it zero width and
                    // margin. The Style branch restores 160 and 8.
                    PosTab.MerchantInfoBlock.Width = 0;
                    PosTab.MerchantInfoBlock.Margin = new Thickness(0);
                }
            }
            else
            {
                if (_currentState != ControlState.Style)
                {
                    _currentState = ControlState.Style;
                    PosTab.State = ControlState.Style;
                    KioskPanel.State = ControlState.Style;
                    PosTab.MerchantInfoBlock.Width = 160;
                    PosTab.MerchantInfoBlock.Margin = new Thickness(8);
                }
            }
        }
    }
}
