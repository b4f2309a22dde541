/*
 * Builds the invoice window and defers the costly parts of its UI. Nine side panels are queued for
 * deferred creation into their named host panels. The Info, Journal Entry and Cost tabs are filled
 * lazily, only the first time each one is shown while still empty. ContentLoaded fills whichever
 * tab is selected at start, and the selection handler fills tabs the user opens later.
 */
#region

using System.Windows.Controls;
using Microsoft.VisualStudio.Threading;
using OMS.UserControls.Invoice.Tabs;
using OMS.UserControls.Invoice.DetailedPanel;
using OMS.ViewModels.Core.Invoice;
using DevExpress.Xpf.Grid;
using OMS.UserControls.Orders;
using OMS.Controls.AttachFiles;
using OMS.UserControls.Items;
using OMS.UserControls.Items.DetailedPanelContentControls;
using OMS.View.Core.Managers;
using OMS.View.Core.Windows.Base;
using OMS.Controls;
using OMS.UserControls.LandedCost.DetailedPanels;
using OMS.UserControls.EcommerceShippingSchedule;
using OMS.ViewModels.Invoice.Edit;

#endregion

namespace OMS.UserControls.Invoice;

public partial class InvoiceWindow
{
    /// <summary>
    /// Shared by the side panels and the lazy tabs, so all deferred UI creation goes through one
    /// initializer.
    /// </summary>
    readonly IDelayedUiInitializer _delayedUiInitializer = new DelayedUiInitializer();

    public InvoiceWindow()
    {
        InitializeComponent();
        // Forget discards the returned task, so the constructor does not wait for any panel. The
        // value 200 is passed unchanged to every panel.
        _delayedUiInitializer.AddContent<AttachFilesControl>(AttachFilesPanel, 200).Forget();
        _delayedUiInitializer.AddContent<MultiCurrencyControl>(MultiCurrencyPanel, 200).Forget();
        _delayedUiInitializer.AddContent<ItemHistoryDetailedPanel>(PriceHistoryPanel, 200).Forget();
        _delayedUiInitializer.AddContent<InvoiceQuickViewDetailedPanel>(InvoiceQuickViewPanel, 200).Forget();
        _delayedUiInitializer.AddContent<InvoiceActionsManagerDetailedPanel>(ActionsManagerPanel, 200).Forget();
        _delayedUiInitializer.AddContent<InvoiceFreightPanelControl>(FreightPanel, 200).Forget();
        _delayedUiInitializer.AddContent<ECommerceTrackingInfoControl>(TrackingInfoPanel, 200).Forget();
        _delayedUiInitializer.AddContent<OMS.UserControls.Customer.DetailedPanels.CustomerQuickViewDetailedPanel>(CustomerQuickViewPanel, 200).Forget();
        _delayedUiInitializer.AddContent<LandedCostLinkedDetailedPanel>(LandedCostLinkedPanel, 200).Forget();
        
    }

    protected override void ContentLoaded()
    {
        InitSelectedTabContent(InvoiceTabControl);
    }

    void InvoiceTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged bubbles up from selectors nested inside the tabs, so events not raised
        // by the tab control itself are ignored.
        if (e.OriginalSource != sender)
            return;
        // The Tasks tab lists the invoice's open tasks, loaded as "Open tasks list" loads them, none opened.
        if (TasksTabItem.IsSelected)
            ((InvoiceViewModel)DataContext).UserTasks.LoadOpenTasks().Forget();
        InitSelectedTabContent((TabControl)sender);
    }
    void InitSelectedTabContent(TabControl tabControl)
    {
     
        // Goes on only when the selected item is a TabItem whose Content is still null, so a tab
        // that is already filled is never rebuilt.
        if (tabControl.SelectedItem is not TabItem { Content: null } tabItem)
            return;
        // Any other empty tab is left as it is.
        if (tabItem == InfoTabItem)
            _delayedUiInitializer.AddToTab<InvoiceInfoTab>(InfoTabItem).Forget();
        else if (tabItem == JournalEntryTabItem)
            _delayedUiInitializer.AddToTab<InvoiceJournalEntryTab>(JournalEntryTabItem).Forget();
        else if (tabItem == CostTabItem)
            _delayedUiInitializer.AddToTab<InvoiceCostTab>(CostTabItem).Forget();
        
    }
}
