/*
 * Shows a short badge for the current price level and a popup list from which a rate can be
 * picked. Whenever ItemsSource is replaced or PriceLevelType changes, RefreshBadge takes the first
 * rate whose level type matches and shows its code. If there is none, it falls back to a fixed
 * custom badge or the enum's name. ToglePopup opens and closes the popup, and a left-button
 * release inside the list copies the list's selection to SelectedItem and closes the popup. Adding
 * or removing items within the same collection does not refresh the badge, since only property
 * changes are observed.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Utils;
using OMS.ViewModels.Core.PriceLevels;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.Controls
{
    /// <summary>
    /// Interaction logic for RatePriceLevelControl.xaml
    /// </summary>
    public partial class RatePriceLevelControl : UserControl
    {
        /// <summary>
        /// Badge shown for a custom price level that has no matching rate with a non-blank code.
        /// </summary>
        private const string CustomFallbackBadge = "CP";

        public RatePriceLevelControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent because ItemsCtrl is a named element that it assigns.
            // The null check skips the hook if the element is absent.
            AttachEvents();
        }

        protected void AttachEvents()
        {
            if (this.ItemsCtrl != null)
                this.ItemsCtrl.PreviewMouseLeftButtonUp += ItemsCtrl_PreviewMouseLeftButtonUp;
        }

        public ObservableRangeCollection<PriceLevelRateViewModel> ItemsSource
        {
            get => (ObservableRangeCollection<PriceLevelRateViewModel>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public PriceLevelType PriceLevelType
        {
            get => (PriceLevelType)GetValue(PriceLevelTypeProperty);
            set => SetValue(PriceLevelTypeProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string CurrentBadge
        {
            get => (string)GetValue(CurrentBadgeProperty);
            set => SetValue(CurrentBadgeProperty, value);
        }

        public static readonly DependencyProperty PriceLevelTypeProperty =
            DependencyProperty.Register(
                nameof(PriceLevelType),
                typeof(PriceLevelType),
                typeof(RatePriceLevelControl),
                new PropertyMetadata(PriceLevelType.Retail, OnPriceLevelTypeChanged));

        /// <summary>
        /// AddOwner reuses ItemsControl's ItemsSource property, so its declared type is
        /// IEnumerable. RefreshBadge reads the raw value as IEnumerable, while the CLR getter casts
        /// it to ObservableRangeCollection.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            ItemsControl.ItemsSourceProperty.AddOwner(
                typeof(RatePriceLevelControl),
                new UIPropertyMetadata(null, (d, e) => OnItemsSourceChanged(d, e)));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(
                nameof(SelectedItem),
                typeof(object),
                typeof(RatePriceLevelControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CurrentBadgeProperty =
            DependencyProperty.Register(
                nameof(CurrentBadge),
                typeof(string),
                typeof(RatePriceLevelControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Public, with a RoutedEventArgs signature, so it can serve as a routed event handler. It
        /// flips the popup between open and closed.
        /// </summary>
        public void ToglePopup(object sender, RoutedEventArgs e)
        {
            if (this.PopupCtrl.IsOpen)
                ClosePopup();
            else
                OpenPopup();
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RatePriceLevelControl)?.OnItemsSourceChanged(e.NewValue as ObservableRangeCollection<PriceLevelRateViewModel>);
        }

        protected void OnItemsSourceChanged(ObservableRangeCollection<PriceLevelRateViewModel> list)
        {
            RefreshBadge();
        }

        private static void OnPriceLevelTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as RatePriceLevelControl)?.RefreshBadge();
        }

        private void RefreshBadge()
        {
            PriceLevelRateViewModel? currentItem = null;
            if (GetValue(ItemsSourceProperty) is IEnumerable items)
            {
                // The first match wins, so if several rates share the level type, the later ones
                // are ignored.
                foreach (var item in items)
                {
                    if (item is PriceLevelRateViewModel priceLevelRate && priceLevelRate.PriceLevelType == PriceLevelType)
                    {
                        currentItem = priceLevelRate;
                        break;
                    }
                }
            }

            // Example: with no matching rate, or one whose code is blank, a PriceLevelCustom type
            // gives CP and any other type gives the GetEnumName result. A matching rate with code
            // W gives W.
            CurrentBadge = !string.IsNullOrWhiteSpace(currentItem?.PriceLevelCode)
                ? currentItem.PriceLevelCode
                : PriceLevelType == PriceLevelType.PriceLevelCustom
                    ? CustomFallbackBadge
                    : PriceLevelType.GetEnumName();
        }


        private void ItemsCtrl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Any left release inside the list, even on empty space, copies whatever ItemsCtrl
            // currently has selected and closes the popup.
            SelectedItem = this.ItemsCtrl.SelectedItem;
            ClosePopup();
        }

        //
        // Popup 
        //
        private void OpenPopup()
        {
            if (this.PopupCtrl is not null)
            {
                if (!PopupCtrl.IsOpen)
                {
                    // The size is reset to these fixed values on every open.
                    this.PopupCtrl.Width = 180;
                    this.PopupCtrl.Height = 135;
                    this.PopupCtrl.IsOpen = true;
                }
            }  
        }

        private void ClosePopup()
        {
            if (this.PopupCtrl is not null && PopupCtrl.IsOpen)
                this.PopupCtrl.IsOpen = false;
        }
    }
}
