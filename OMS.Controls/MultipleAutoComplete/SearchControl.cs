/*
 * A search picker built from a text box and a popup list. ItemsSource fills the list, a click in
 * it sets SelectedItem and closes the popup, and ExecuteSearch forwards text to SearchCommand.
 * Items are shown and matched by reflection, through the property names held in IdPath, NamePath
 * and ShortNamePath. The SuppressEvent flag keeps SetItem from re-entering the SelectedItem change
 * handler. Popup height and width are recalculated from the item count and text lengths whenever
 * the source changes.
 */
using OMS.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Point = System.Windows.Point;

namespace OMS.Controls.MultipleAutoComplete
{
    public class SearchControl : UserControl, IMultiControl
    {
        #region DependencyProperties
        /// <summary>
        /// Reuses ItemsControl's property; every new list runs the instance OnItemsSourceChanged,
        /// which picks a matching item and resizes the popup.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = ItemsControl.ItemsSourceProperty.AddOwner(
            typeof(SearchControl), new UIPropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(SearchControl),
                new UIPropertyMetadata(null, OnSelectedItemChanged));

        public static readonly DependencyProperty AddNewCommandProperty = DependencyProperty.Register(
            nameof(AddNewCommand), typeof(ICommand), typeof(SearchControl),
            new UIPropertyMetadata(null, OnAddNewCommandAttached));

        public static readonly DependencyProperty SearchCommandProperty = DependencyProperty.Register(
            nameof(SearchCommand), typeof(ICommand), typeof(SearchControl), new UIPropertyMetadata(null));

        /// <summary>
        /// True moves keyboard focus into the search box; setting false does nothing.
        /// </summary>
        public static readonly DependencyProperty GetFocusProperty = DependencyProperty.RegisterAttached(
            nameof(GetFocus), typeof(bool), typeof(SearchControl),
            new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        public static readonly DependencyProperty AddNewMessageProperty = DependencyProperty.Register(
            nameof(AddNewMessage), typeof(string), typeof(SearchControl), new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsSmallPopupProperty = DependencyProperty.Register(
            nameof(IsSmallPopup), typeof(bool), typeof(SearchControl), new UIPropertyMetadata(false));

        public IList ItemsSource
        {
            get => (IList) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ICommand AddNewCommand
        {
            get => (ICommand) GetValue(AddNewCommandProperty);
            set => SetValue(AddNewCommandProperty, value);
        }

        public ICommand SearchCommand
        {
            get => (ICommand) GetValue(SearchCommandProperty);
            set => SetValue(SearchCommandProperty, value);
        }

        /// <summary>
        /// Goes straight to the text box rather than through a dependency property, so bindings are
        /// not notified of changes.
        /// </summary>
        public string Search
        {
            get => TbxSearch?.Text;
            set => TbxSearch.Text = value;
        }

        public bool GetFocus
        {
            get => (bool) GetValue(GetFocusProperty);
            set => SetValue(GetFocusProperty, value);
        }

        public string AddNewMessage
        {
            get => (string) GetValue(AddNewMessageProperty);
            set => SetValue(AddNewMessageProperty, value);
        }

        public bool IsSmallPopup
        {
            get => (bool) GetValue(IsSmallPopupProperty);
            set => SetValue(IsSmallPopupProperty, value);
        }

        /// <summary>
        /// These are property names resolved by reflection on each item. FindSelectedItemIndex
        /// falls back to "Id" when IdPath is empty, and Loaded copies NamePath into an empty
        /// ShortNamePath.
        /// </summary>
        public string IdPath { get; set; }
        public string NamePath { get; set; }
        public string ShortNamePath { get; set; }
        public string DescriptionPath { get; set; }
        public string AdditionalInfoPath { get; set; }

        /// <summary>
        /// In touch mode SetItem does nothing and a new source does not change the selection. The
        /// popup also takes the maximum height, and a click in the list clears the text.
        /// </summary>
        public bool IsTouchMode { get; set; }

        #endregion

        #region Events

        public event EventHandler SelectionChanged;

        #endregion

        #region VisualParts

        protected System.Windows.Controls.Primitives.Popup PopupCtrl;
        protected ListBox ItemsCtrl;
        protected TextBox TbxSearch;
        protected Button BtnAdd;
        protected StackPanel AddButtonBlock;

        #endregion

        /// <summary>
        /// While true, OnSelectedItemChanged returns at once, so the control can assign
        /// SelectedItem itself without recursion.
        /// </summary>
        protected bool SuppressEvent;
        protected const double LineHeight = 28d;
        protected const int DefaultWidth = 500;
        /// <summary>
        /// Set after the first height calculation; OpenPopup only resizes an already open popup
        /// once this is true.
        /// </summary>
        protected bool IsInitialHeight;
        protected const int MinPopupHeight = 75;
        protected const int MaxPopupHeight = 600;
        protected const int MinPopupWidth = 225;
        protected const int MaxPopupWidth = 650;
        protected int FocusedIndex = -1;

        public void FocusTextSearch()
        {
            FocusManager.SetFocusedElement(this, TbxSearch);
        }

        /// <summary>
        /// Resolves the named visual parts; a missing name or a different element type leaves the
        /// field null. It also hooks Loaded and Unloaded.
        /// </summary>
        protected void Initialize()
        {
            PopupCtrl = FindName("Popup") as System.Windows.Controls.Primitives.Popup;
            ItemsCtrl = FindName("ItemsCtrl") as ListBox;
            TbxSearch = FindName("TbxSearch") as TextBox;
            AddButtonBlock = FindName("AddButtonBlock") as StackPanel;
            Unloaded += SearchControl_Unloaded;
            Loaded += SearchControl_Loaded;

            AttachEvents();
        }

        #region EventsManipulation

        /// <summary>
        /// The null check stops a second subscription, since this runs both from Initialize and on
        /// every Loaded. UnloadedInternal clears BtnAdd so a reload subscribes again.
        /// </summary>
        protected virtual void AttachEvents()
        {
            if(BtnAdd == null)
            {
                BtnAdd = FindName("BtnAdd") as Button;
                if (BtnAdd != null) BtnAdd.PreviewMouseLeftButtonUp += BtnAdd_PreviewMouseLeftButtonUp;
            }
        }

        private void BtnAdd_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ExecuteAddNew();
        }
        #endregion

        /// <summary>
        /// Assigns the selection without triggering the change handler, then writes the item's
        /// display name into the box.
        /// </summary>
        protected virtual void SetItem(object item, bool clearIfNull = false)
        {
            if(IsTouchMode)
            {
                return;
            }

            // The earlier flag value is restored rather than cleared, so a caller that set
            // SuppressEvent keeps it set.
            var suppressEvent = SuppressEvent;
            SuppressEvent = true;
            SelectedItem = item;
            SuppressEvent = suppressEvent;
            if(PopupCtrl.IsOpen)
            {
                FocusSelectedItem();
            }
            // With clearIfNull a null item still runs this block, and GetName(null) empties the
            // search text.
            if (item != null | clearIfNull)
            {
                Search = GetName(SelectedItem);
                // With only one candidate the selection is treated as settled and focus moves on;
                // otherwise the caret goes to the end of the text.
                if (ItemsSource?.Count == 1)
                {
                    MoveFocus();
                }
                else
                {
                    TbxSearch.CaretIndex = RightCarretIndex();
                }
            }
        }

        /// <summary>
        /// Picks the entry to select. It tries a match by Id first, then an item whose name equals
        /// the typed text. If neither matches, the current selection is inserted at the front of
        /// the list, which changes the bound collection.
        /// </summary>
        protected void OnItemsSourceChanged(IList list)
        {
            if (ItemsSource == null || ItemsSource.Count == 0) return;
            var index = -1;
            var isSelected = false;
            if (SelectedItem != null)
            {
                index = FindSelectedItemIndex();
                isSelected = index != -1;
            }
            if(index == -1)
            {
                index = SearchСoincidentalItem();
            }
            
            if (index == -1 && SelectedItem != null)
            {
                ItemsSource.Insert(0, SelectedItem);
                FocusSelectedItem();
            }
            else if (index != -1 && !IsTouchMode)
            {
                if(!isSelected)
                {
                    SelectedItem = ItemsSource[index];
                }
                else
                {
                    // On an Id match, the list slot takes the existing SelectedItem instance, so
                    // the list and the selection refer to the same object.
                    ItemsSource[index] = SelectedItem;
                    SelectedItem = ItemsSource[index];
                }
                TbxSearch.CaretIndex = RightCarretIndex();
            }

            UpdatePopupSize();
        }

        protected virtual void OpenPopup()
        {
            if(PopupCtrl != null && !PopupCtrl.IsOpen)
            {
                UpdatePopupSize();
                // When opening, the fixed width (225 small, 500 otherwise) replaces the width
                // UpdatePopupWidth just set.
                PopupCtrl.Width = IsSmallPopup ? MinPopupWidth : DefaultWidth;
                PopupCtrl.IsOpen = true;
            }
            else if (PopupCtrl != null && PopupCtrl.IsOpen && IsInitialHeight)
            {
                UpdatePopupSize();
            }
        }

        protected virtual void ClosePopup()
        {
            if (PopupCtrl == null || !PopupCtrl.IsOpen) return;
            PopupCtrl.IsOpen = false;
        }

        protected void ExecuteSearch(string search)
        {
            SearchCommand?.Execute(search);
        }

        /// <summary>
        /// The typed text is passed only when nothing is selected, so a new entry can start from
        /// what the user typed.
        /// </summary>
        protected void ExecuteAddNew()
        {
            ClosePopup();
            AddNewCommand?.Execute(SelectedItem == null ? Search : string.Empty);
        }

        protected virtual void UnloadedInternal()
        {
            if (BtnAdd != null)
            {
                BtnAdd.PreviewMouseLeftButtonUp -= BtnAdd_PreviewMouseLeftButtonUp;
                BtnAdd = null;
            }
        }

        protected virtual void FocusSelectedItem() {}

        protected void ItemsCtrl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reading the list selection is queued on the dispatcher, so it runs after the current
            // mouse-up handling finishes; the inner Invoke runs at once on that same thread.
            Dispatcher.InvokeAsync(delegate
            { Dispatcher.Invoke(delegate
                {
                    SelectedItem = ItemsCtrl.SelectedItem;
                    ClosePopup();
                    if(IsTouchMode)
                    {
                        Search = string.Empty;
                    }
                });
            });
        }

        /// <summary>
        /// ShortNamePath wins over NamePath, and with neither set the item's ToString is used. A
        /// missing property gives null, not an empty string.
        /// </summary>
        protected string GetName(object item)
        {
            if (item == null) return string.Empty;

            if (!string.IsNullOrEmpty(ShortNamePath))
                return item.GetType().GetProperty(ShortNamePath)?.GetValue(item)?.ToString();
            return !string.IsNullOrEmpty(NamePath) ? item.GetType().GetProperty(NamePath)?.GetValue(item)?.ToString() : item.ToString();
        }

        private void LoadedControl()
        {
            if(string.IsNullOrEmpty(ShortNamePath))
            {
                ShortNamePath = NamePath;
            }
        }

        #region Events

        private void SearchControl_Loaded(object sender, RoutedEventArgs e)
        {
            AttachEvents();
            SetSize();
            LoadedControl();
        }

        /// <summary>
        /// Makes the popup as wide as the control on each load; later size updates may change it.
        /// </summary>
        private void SetSize()
        {
            PopupCtrl.Width = ActualWidth;
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SearchControl)?.OnItemsSourceChanged(e.NewValue as IList);
        }

        /// <summary>
        /// Setting SuppressEvent before SetItem keeps the SelectedItem assignment inside SetItem
        /// from re-entering here. SelectionChanged is raised for every outside change, null
        /// included.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is SearchControl s) || s.SuppressEvent) return;
            
            s.SuppressEvent = true;
            s.SetItem(e.NewValue, true);
            s.OnSelectionChanged();
            s.SuppressEvent = false;
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private static void OnAddNewCommandAttached(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = d as SearchControl;
            var icommand = e.NewValue as ICommand;
            // Until AddButtonBlock is resolved the visibility is left as it is.
            if (uiElement?.AddButtonBlock != null)
                uiElement.AddButtonBlock.Visibility = icommand == null ? Visibility.Collapsed : Visibility.Visible;
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = d as SearchControl;
            if ((bool) e.NewValue)
            {
                uiElement?.FocusTextSearch();
            }
        }

        private void SearchControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnloadedInternal();
        }
        #endregion

        #region Size
        protected virtual void UpdatePopupSize()
        {
            UpdatePopupHeight();
            UpdatePopupWidth();
        }

        /// <summary>
        /// Height is one header row plus one row per item, at 28 each. Example: 30 items give 868,
        /// which is over 600, so half of it (434) is used. Three items with no add command give 84,
        /// and an empty list gives 32, raised to the 75 minimum. Ten items give 308, capped at 300.
        /// </summary>
        protected virtual void UpdatePopupHeight()
        {
            if (ItemsSource == null) return;

            if(IsTouchMode)
            {
                PopupCtrl.Height = MaxPopupHeight;
                IsInitialHeight = true;
                return;
            }

            var cnt = ItemsSource.Count;
            var height = LineHeight + cnt * LineHeight;
            double halfScreenHeight = height / 2;
            if (height > MaxPopupHeight)
            {
                PopupCtrl.Height = halfScreenHeight <= MaxPopupHeight ? halfScreenHeight : double.NaN;
            }
            else if (cnt <= 5)
            {
                // The extra 32 leaves room for the add block when a command exists or the list is
                // empty.
                var newHeight = (cnt == 0 ? 32 : AddNewCommand != null ? 32 : 0) + cnt * LineHeight;
                if (newHeight < MinPopupHeight) newHeight = MinPopupHeight;
                PopupCtrl.Height = newHeight;
            }
            else
            {
                PopupCtrl.Height = height > 300 ? 300 : height;
            }

            IsInitialHeight = true;
        }

        /// <summary>
        /// Width is estimated at 8 per character of the longest item's text, kept between 500 and
        /// 650. Example: a 70-character name gives 560.
        /// </summary>
        protected virtual void UpdatePopupWidth()
        {
            if (ItemsSource == null) return;

            if (IsSmallPopup)
            {
                PopupCtrl.Width = MinPopupWidth;
                return;
            }

            // An empty source makes Max return null, so the estimate falls back to 500.
            var maxLength = GetProperties().Max(x => x.Properties.Sum(property => property?.Length)) ?? 0;
            maxLength *= 8;

            if (maxLength < DefaultWidth) maxLength = DefaultWidth;

            var width = maxLength < 650 ? maxLength : MaxPopupWidth;
            // Once the search box has a size, the popup is widened only when the box is wider than
            // the estimate; a narrower box leaves the current width unchanged.
            if (TbxSearch != null && TbxSearch.ActualWidth > 0)
            {
                if (TbxSearch.ActualWidth > width)
                {
                    PopupCtrl.Width = TbxSearch.ActualWidth;
                }
            }
            else
            {
                PopupCtrl.Width = maxLength < 650 ? maxLength : 650;
            }
        }
        #endregion

        protected IList<MultiSearchContainer> GetProperties()
        {
            if (ItemsSource == null) return new List<MultiSearchContainer>();

            return ItemsSource.Cast<object>().Select(item => new MultiSearchContainer(item, this)).ToList();
        }

        protected int RightCarretIndex()
        {
            return TbxSearch?.Text.Length ?? 0;
        }

        /// <summary>
        /// Returns the index of the first item whose text equals the search string, ignoring case
        /// under the invariant culture. Returns -1 when the search text is empty or nothing
        /// matches.
        /// </summary>
        protected int SearchСoincidentalItem()
        {
            var res = -1;
            if (!string.IsNullOrEmpty(Search))
            {
                var properties = GetProperties();
                for (var i = 0; i < properties.Count; i++)
                {
                    if (properties[i].Properties.Count(x =>
                            string.Equals(x, Search, StringComparison.InvariantCultureIgnoreCase)) > 0)
                    {
                        res = i;
                        break;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Compares Id values with Equals and skips items whose Id is null. Example: a selected Id
        /// of 7 matching the third item returns 2.
        /// </summary>
        protected int FindSelectedItemIndex()
        {
            if (SelectedItem == null || ItemsSource == null || ItemsSource.Count == 0) return -1;
            if (string.IsNullOrEmpty(IdPath)) IdPath = "Id";

            // The Id property is taken from the first item's type and then read from every item
            // and from the selection.
            var idPath = ItemsSource[0].GetType().GetProperty(IdPath);
            var selectedItemId = idPath?.GetValue(SelectedItem);

            if (selectedItemId == null) return -1;

            for (var i = 0; i < ItemsSource.Count; i++)
            {
                var itemId = idPath?.GetValue(ItemsSource[i]);

                if (itemId != null && selectedItemId.Equals(itemId))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Waits 50 ms, then moves focus to the next element on the captured synchronization
        /// context, so it has to be called from the UI thread.
        /// </summary>
        protected void MoveFocus()
        {
            Task.Delay(50).ContinueWith(x =>
            {
                var request = new TraversalRequest(FocusNavigationDirection.Next);
                TbxSearch?.MoveFocus(request);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
