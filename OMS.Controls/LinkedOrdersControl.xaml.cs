/*
 * Shows a list of linked orders in one of two layouts. With exactly one item, a single-item grid
 * is shown. With more than one, a toggle button opens the full list. With none, the whole control
 * is collapsed. The ItemsSource property callback and the collection-changed handler both apply
 * these rules, so replacing the source and adding or removing items give the same result. Clicking
 * an entry passes it to OpenDocumentCommand when CanOpenDocument is true, and can then close the
 * nearest enclosing Popup.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using OMS.Shared.Common.Models;
using OMS.View.Core.Extensions;

using INameModel = OMS.Shared.Common.Models.INameModel;

namespace OMS.Controls
{
  /// <summary>
    /// Interaction logic for LinkedOrdersControl.xaml
    /// </summary>
    public partial class LinkedOrdersControl
    {
        /// <summary>
        /// Typed as an enumerable of INameModel. If the value also implements
        /// INotifyCollectionChanged, its item changes are tracked as well.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable<INameModel>), typeof(LinkedOrdersControl),
            new PropertyMetadata(default, ItemsSourceChanged));

        public static readonly DependencyProperty OpenDocumentCommandProperty =
            DependencyProperty.Register(nameof(OpenDocumentCommand), typeof(ICommand), typeof(LinkedOrdersControl));

        /// <summary>
        /// The toggle button's content string format. StringFormatChanged copies it to the button
        /// only when the value changes.
        /// </summary>
        public static readonly DependencyProperty StringFormatMessageProperty =
            DependencyProperty.Register(nameof(StringFormatMessage), typeof(string), typeof(LinkedOrdersControl),
                new PropertyMetadata("{}{0} ORDERS", StringFormatChanged));
        /// <summary>
        /// When false, clicking an entry does not run OpenDocumentCommand and does not close the
        /// parent popup.
        /// </summary>
        public static readonly DependencyProperty CanOpenDocumentProperty =
            DependencyProperty.Register(nameof(CanOpenDocument), typeof(bool), typeof(LinkedOrdersControl),
                new PropertyMetadata(true));

        /// <summary>
        /// When true, a parent Popup is closed after the command runs. This only applies when
        /// CanOpenDocument is also true.
        /// </summary>
        public static readonly DependencyProperty TryCloseParentPopupProperty =
            DependencyProperty.Register(nameof(TryCloseParentPopup), typeof(bool), typeof(LinkedOrdersControl),
                new PropertyMetadata(true));

        public static readonly DependencyProperty AdditionalTemplateProperty =
            DependencyProperty.Register(nameof(AdditionalTemplate), typeof(DataTemplate), typeof(LinkedOrdersControl),
                new PropertyMetadata(default(DataTemplate)));

        public static readonly DependencyProperty IsPosProperty =
            DependencyProperty.Register(nameof(IsPos), typeof(bool), typeof(LinkedOrdersControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsDashboardProperty =
            DependencyProperty.Register(nameof(IsDashboard), typeof(bool), typeof(LinkedOrdersControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsRowSelectedProperty =
            DependencyProperty.Register(nameof(IsRowSelected), typeof(bool), typeof(LinkedOrdersControl), new PropertyMetadata(false));

        public LinkedOrdersControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the linked orders
        /// </summary>
        public IEnumerable<INameModel> ItemsSource
        {
            get => (IEnumerable<INameModel>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand OpenDocumentCommand
        {
            get => (ICommand)GetValue(OpenDocumentCommandProperty);
            set => SetValue(OpenDocumentCommandProperty, value);
        }

        public string StringFormatMessage
        {
            get => (string)GetValue(StringFormatMessageProperty);
            set => SetValue(StringFormatMessageProperty, value);
        }

        public bool CanOpenDocument
        {
            get => (bool)GetValue(CanOpenDocumentProperty);
            set => SetValue(CanOpenDocumentProperty, value);
        }

        public bool TryCloseParentPopup
        {
            get => (bool)GetValue(TryCloseParentPopupProperty);
            set => SetValue(TryCloseParentPopupProperty, value);
        }

        /// <summary>
        /// Computed on each read, with no change notification. It is null when the source is null
        /// or empty.
        /// </summary>
        public INameModel FirstElement => ItemsSource?.FirstOrDefault();

        public DataTemplate AdditionalTemplate
        {
            get => (DataTemplate)GetValue(AdditionalTemplateProperty);
            set => SetValue(AdditionalTemplateProperty, value);
        }

        public bool IsPos
        {
            get => (bool)GetValue(IsPosProperty);
            set => SetValue(IsPosProperty, value);
        }

        public bool IsDashboard
        {
            get => (bool)GetValue(IsDashboardProperty);
            set => SetValue(IsDashboardProperty, value);
        }

        public bool IsRowSelected
        {
            get => (bool)GetValue(IsRowSelectedProperty);
            set => SetValue(IsRowSelectedProperty, value);
        }

        private static void ItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (LinkedOrdersControl)d;

            // A null or empty source yields 0, so the control collapses, as it does on
            // collection change events.
            var count = control.ItemsSource?.Count() ?? 0;

            // Collapses when count is 0.
            control.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;

            // With exactly one item, the single-item grid is shown and the toggle is hidden. For
            // example, 3 items show the toggle and hide the grid. A count of 0 also takes the else
            // branch, but the control is already collapsed.
            if (count > 1)
            {
                control.PopupToggleButton.Visibility = Visibility.Visible;
                control.OneItemGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                control.PopupToggleButton.Visibility = Visibility.Collapsed;
                control.OneItemGrid.Visibility = Visibility.Visible;
            }

            // The handler is moved from the old collection to the new one. Otherwise a replaced
            // collection would keep changing the layout of this control.
            if (e.OldValue is INotifyCollectionChanged oldCollection)
            {
                CollectionChangedEventManager.RemoveHandler(oldCollection, control.OnItemsCollectionChanged);
            }

            if (e.NewValue is INotifyCollectionChanged collection)
            {
                // CollectionChangedEventManager subscribes weakly, so the collection does not keep
                // this control alive.
                CollectionChangedEventManager.AddHandler(collection, control.OnItemsCollectionChanged);
            }
        }

        /// <summary>
        /// Like the property callback, this path collapses the control when the collection
        /// becomes empty or null.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ItemsSource == null || !ItemsSource.Any())
            {
                Visibility = Visibility.Collapsed;
                return;
            }

            // Count() walks the sequence again after Any(). This is the same one-versus-many split
            // as the property callback, with Visibility set explicitly in both branches.
            if (ItemsSource.Count() == 1)
            {
                Visibility = Visibility.Visible;
                PopupToggleButton.Visibility = Visibility.Collapsed;
                OneItemGrid.Visibility = Visibility.Visible;
            }
            else
            {
                Visibility = Visibility.Visible;
                PopupToggleButton.Visibility = Visibility.Visible;
                OneItemGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void TbxListBox_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Unchecking the toggle happens before the CanOpenDocument check, so the list state
            // resets even when no document is opened.
            PopupToggleButton.IsChecked = false;

            if (CanOpenDocument)
            {
                // The list's selected item is the entry that was clicked and is passed to the
                // command. A null command is skipped.
                OpenDocumentCommand?.Execute(listLinkedDocuments.SelectedItem);
                if (TryCloseParentPopup)
                {
                    // Looks up the nearest Popup ancestor with FindParentEx. If none is found,
                    // nothing is closed.
                    Popup myPopup = this.FindParentEx<Popup>();
                    if (myPopup != null)
                    {
                        myPopup.IsOpen = false;
                    }
                }
            }
        }

        private void TbxSingleOrder_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (CanOpenDocument)
            {
                // The single-item layout has no selection, so the first item of the source is
                // passed instead. Unlike the list handler, this one does not uncheck the toggle
                // button.
                OpenDocumentCommand?.Execute(ItemsSource.FirstOrDefault());
                if (TryCloseParentPopup)
                {
                    Popup myPopup = this.FindParentEx<Popup>();
                    if (myPopup != null)
                    {
                        myPopup.IsOpen = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when StringFormatMessage changes. The new value becomes the toggle button's
        /// ContentStringFormat, which the button applies to its content.
        /// </summary>
        private static void StringFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LinkedOrdersControl linkedControl = (LinkedOrdersControl)d;

            linkedControl.PopupToggleButton.ContentStringFormat = (string)e.NewValue;
        }
    }
}
