/*
 * Implements a WPF search-as-you-type picker: a templated text box whose keystrokes are debounced
 * into an asynchronous search command that fills ItemsSource, and a popup ListBox, built in code
 * on first open, from which one item becomes SelectedItem. OnApplyTemplate runs Initialize, which
 * looks up the template parts and wires keyboard, mouse, paste and popup events. Those handlers
 * funnel each choice through SetItem, which keeps SelectedItem, Search and the text box text in
 * step. SuppressEvent stops SetItem and the SelectedItem change callback from re-entering each
 * other, FocusedIndex tracks the keyboard row in the list, and Skip and Take page results as the
 * list is scrolled to its end. After a choice, focus moves on to a named element, a grid column, a
 * command or the next tab stop, often after short delays and, where needed, after waiting for the
 * popup to close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core.Internal;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Resources;
using OMS.Shared.Common.Comparer;
using OMS.Shared.Common.Models;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;

namespace OMS.View.Core.Controls.AutoComplete
{
	/// <summary>
	/// The template is expected to contain parts named "Popup", "TbxSearch" and "ClearButton".
	/// Initialize looks each one up by name, and most handlers check the result for null before
	/// using it.
	/// </summary>
	public class AutoComplete : Control
    {
        /// <summary>
        /// Two-way by default. Each change runs OnIsDropDownOpenChanged. A change to true also
        /// builds the popup content, and either direction then reloads or pages results and resizes
        /// the popup.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen",
            typeof(bool),
            typeof(AutoComplete),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsDropDownOpenChanged));

        /// <summary>
        /// When true, which is the default, opening the drop-down runs ForceSearchOnOpen, a fresh
        /// search from Skip 0. When false, each open or close change runs LoadMore with the current
        /// Search, which appends the next page instead.
        /// </summary>
        public static readonly DependencyProperty ForceReloadAfterClickProperty = DependencyProperty.Register(
            "ForceReloadAfterClick",
            typeof(bool),
            typeof(AutoComplete),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// When true, SetItem does not insert the chosen item into an empty ItemsSource. Normally
        /// an empty list receives the item so the ListBox has something to show and select.
        /// </summary>
        public static readonly DependencyProperty DoNotFillItemSourceWhenEmptyProperty = DependencyProperty.Register(
            "DoNotFillItemSourceWhenEmpty",
            typeof(bool),
            typeof(AutoComplete),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IconVisibilityProperty = DependencyProperty.Register(
            "IconVisibility",
            typeof(Visibility),
            typeof(AutoComplete),
            new FrameworkPropertyMetadata(Visibility.Collapsed, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon),
            typeof(DrawingBrush),
            typeof(AutoComplete),
            new FrameworkPropertyMetadata(default(DrawingBrush), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Reuses ItemsControl.ItemsSourceProperty through AddOwner, but the wrapper exposes it as
        /// IList so the control can Add, Clear, index and replace entries in place. The change
        /// callback fires only when the list reference itself is replaced, not when entries are
        /// added or removed.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = ItemsControl.ItemsSourceProperty.AddOwner(
            typeof(AutoComplete),
            new UIPropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Changes made from outside pass through OnSelectedItemChanged into SetItem, which
        /// rewrites the search text. Changes made while SuppressEvent is true skip that callback
        /// entirely.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem),
            typeof(object),
            typeof(AutoComplete),
            new UIPropertyMetadata(null, OnSelectedItemChanged));

        public static readonly DependencyProperty ItemContainerDataTemplateProperty = DependencyProperty.Register(
            nameof(ItemContainerDataTemplate),
            typeof(DataTemplate),
            typeof(AutoComplete),
            new UIPropertyMetadata());

        public static readonly DependencyProperty ItemContainerStyleProperty = DependencyProperty.Register(
            nameof(ItemContainerStyle),
            typeof(Style),
            typeof(AutoComplete),
            new UIPropertyMetadata());

        public static readonly DependencyProperty ItemTooltipTemplateProperty = DependencyProperty.Register(
            nameof(ItemTooltipTemplate),
            typeof(ControlTemplate),
            typeof(AutoComplete),
            new UIPropertyMetadata());

        /// <summary>
        /// Property name that GetName reads by reflection, but only for item types flagged in
        /// PreferTooltipOverName.
        /// </summary>
        public string ToolTipMemberPath { get; set; } = string.Empty;

        /// <summary>
        /// Static, so it is shared by every AutoComplete instance. Keys are the short runtime type
        /// name of an item (Type.Name), and a true value makes GetName try ToolTipMemberPath before
        /// DisplayMemberPath. A null dictionary means no type prefers the tooltip.
        /// </summary>
        public static Dictionary<string, bool> PreferTooltipOverName { get; set; }

        public static readonly DependencyProperty AddNewCommandProperty = DependencyProperty.Register(
            nameof(AddNewCommand),
            typeof(ICommand),
            typeof(AutoComplete),
            new UIPropertyMetadata(null, OnAddNewCommandChanged));

        public static readonly DependencyProperty AddNewDialogCommandProperty = DependencyProperty.Register(
            nameof(AddNewDialogCommand),
            typeof(ICommand),
            typeof(AutoComplete),
            new UIPropertyMetadata(null, OnAddNewDialogCommandChanged));

        /// <summary>
        /// When true, Enter in the text box is handled by HandleExactMatchEnter instead of the
        /// general Enter and Tab logic in TbxSearch_KeyUp.
        /// </summary>
        public static readonly DependencyProperty ExactMatchOnlyProperty = DependencyProperty.Register(
            nameof(ExactMatchOnly),
            typeof(bool),
            typeof(AutoComplete),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Used only when its runtime type is AsyncDelegateCommand&lt;ResolveExactMatchModel&gt;.
        /// Any other command type set here is ignored by HandleExactMatchEnter.
        /// </summary>
        public static readonly DependencyProperty ResolveExactMatchCommandProperty = DependencyProperty.Register(
            nameof(ResolveExactMatchCommand),
            typeof(ICommand),
            typeof(AutoComplete),
            new UIPropertyMetadata(null));

        public bool ForceReloadAfterClick
        {
            get { return (bool)GetValue(ForceReloadAfterClickProperty); }
            set { SetValue(ForceReloadAfterClickProperty, value); }
        }

        public bool DoNotFillItemSourceWhenEmpty
        {
            get { return (bool)GetValue(DoNotFillItemSourceWhenEmptyProperty); }
            set { SetValue(DoNotFillItemSourceWhenEmptyProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public Visibility IconVisibility
        {
            get { return (Visibility)GetValue(IconVisibilityProperty); }
            set { SetValue(IconVisibilityProperty, value); }
        }

        public DrawingBrush Icon
        {
            get { return (DrawingBrush)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public DataTemplate ItemContainerDataTemplate
        {
            get { return (DataTemplate)GetValue(ItemContainerDataTemplateProperty); }
            set { SetValue(ItemContainerDataTemplateProperty, value); }
        }

        public Style ItemContainerStyle
        {
            get { return (Style)GetValue(ItemContainerStyleProperty); }
            set { SetValue(ItemContainerStyleProperty, value); }
        }

        public ControlTemplate ItemTooltipTemplate
        {
            get { return (ControlTemplate)GetValue(ItemTooltipTemplateProperty); }
            set { SetValue(ItemTooltipTemplateProperty, value); }
        }

        public ICommand AddNewCommand
        {
            get { return (ICommand)GetValue(AddNewCommandProperty); }
            set { SetValue(AddNewCommandProperty, value); }
        }

        public ICommand AddNewDialogCommand
        {
            get { return (ICommand)GetValue(AddNewDialogCommandProperty); }
            set { SetValue(AddNewDialogCommandProperty, value); }
        }

        public bool ExactMatchOnly
        {
            get { return (bool)GetValue(ExactMatchOnlyProperty); }
            set { SetValue(ExactMatchOnlyProperty, value); }
        }

        public ICommand ResolveExactMatchCommand
        {
            get { return (ICommand)GetValue(ResolveExactMatchCommandProperty); }
            set { SetValue(ResolveExactMatchCommandProperty, value); }
        }

        public static readonly DependencyProperty KeyboardEnterCommandProperty = DependencyProperty.Register(
            nameof(KeyboardEnterCommand),
            typeof(ICommand),
            typeof(AutoComplete),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Must be an AsyncDelegateCommand&lt;SearchFilterModel&gt;. ExecuteSearch and LoadMore
        /// throw for any other type and do nothing when it is null. The command is expected to fill
        /// ItemsSource and, for paging, to report whether anything was loaded.
        /// </summary>
        public static readonly DependencyProperty SearchCommandProperty = DependencyProperty.Register(
            nameof(SearchCommand),
            typeof(ICommand),
            typeof(AutoComplete),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty LoadMoreCommandProperty = DependencyProperty.Register(
            nameof(LoadMoreCommand),
            typeof(ICommand),
            typeof(AutoComplete),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Composite format string whose {0} receives the text box text. When it is empty, the
        /// resource message Dictionary.m_controlAddNewMessage is used instead.
        /// </summary>
        public static readonly DependencyProperty AddNewMessageProperty = DependencyProperty.Register(
            nameof(AddNewMessage),
            typeof(string),
            typeof(AutoComplete),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Executed by FocusOut when ElementForFocus is neither a grid column nor a
        /// FrameworkElement. Its mere presence also sends the close paths through the delayed
        /// FocusElementOnClose branch.
        /// </summary>
        public static readonly DependencyProperty FocusOutCommandProperty = DependencyProperty.Register(
            nameof(FocusOutCommand),
            typeof(ICommand),
            typeof(AutoComplete),
            new PropertyMetadata(null));

        public ICommand KeyboardEnterCommand
        {
            get { return (ICommand)GetValue(KeyboardEnterCommandProperty); }
            set { SetValue(KeyboardEnterCommandProperty, value); }
        }

        public ICommand SearchCommand
        {
            get { return (ICommand)GetValue(SearchCommandProperty); }
            set { SetValue(SearchCommandProperty, value); }
        }

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        public string AddNewMessage
        {
            get { return (string)GetValue(AddNewMessageProperty); }
            set { SetValue(AddNewMessageProperty, value); }
        }

        public ICommand FocusOutCommand
        {
            get { return (ICommand)GetValue(FocusOutCommandProperty); }
            set { SetValue(FocusOutCommandProperty, value); }
        }

        /// <summary>
        /// Acts as a one-shot input: a non-null value is copied into Search and the property is
        /// reset to null. Assigning the same string again therefore still triggers the copy.
        /// </summary>
        public static readonly DependencyProperty ExternalSearchQueryProperty = DependencyProperty.Register(
            nameof(ExternalSearchQuery),
            typeof(string),
            typeof(AutoComplete),
            new PropertyMetadata(null, OnExternalSearchQueryChanged));

        /// <summary>
        /// Resetting ExternalSearchQuery to null re-enters this callback with a null NewValue,
        /// which the first check ignores, so the reset cannot loop.
        /// </summary>
        private static void OnExternalSearchQueryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var search = e.NewValue as string;
            if (search != null)
            {
                var autoComplete = d as AutoComplete;
                if (autoComplete != null)
                {
                    autoComplete.Search = search;
                    autoComplete.ExternalSearchQuery = null;
                }
            }
        }

        public string ExternalSearchQuery
        {
            get { return (string)GetValue(ExternalSearchQueryProperty); }
            set { SetValue(ExternalSearchQueryProperty, value); }
        }

        /// <summary>
        /// When true, SearchСoincidentalItem matches the selected item against list entries by a
        /// property named "Hash" instead of "Id", after reference lookup fails.
        /// </summary>
        public bool UseHash { get; set; }

        /// <summary>
        /// Name of a property read by reflection in GetName to produce the text shown for an item.
        /// When it is empty or yields nothing, the item's ToString is used.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(
            nameof(DisplayMemberPath),
            typeof(string),
            typeof(AutoComplete),
            new PropertyMetadata(string.Empty));

        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        /// <summary>
        /// Name looked up by FindElementForFocus. The lookup checks an enclosing DataGridRow first,
        /// then the columns of an enclosing GridControl, then an enclosing BaseChildControl.
        /// </summary>
        public static readonly DependencyProperty FocusOutControlNameProperty = DependencyProperty.Register(
            nameof(FocusOutControlName),
            typeof(string),
            typeof(AutoComplete),
            new PropertyMetadata(string.Empty));

        public string FocusOutControlName
        {
            get { return (string)GetValue(FocusOutControlNameProperty); }
            set { SetValue(FocusOutControlNameProperty, value); }
        }

        /// <summary>
        /// Copied into CurrentId of every SearchFilterModel that GetSearchModel builds.
        /// </summary>
        public static readonly DependencyProperty AdditionalIdProperty = DependencyProperty.Register(
            nameof(AdditionalId),
            typeof(long?),
            typeof(AutoComplete),
            new PropertyMetadata(null));

        public long? AdditionalId
        {
            get { return (long?)GetValue(AdditionalIdProperty); }
            set { SetValue(AdditionalIdProperty, value); }
        }

        public static readonly DependencyProperty ShowClearButtonProperty = DependencyProperty.Register(
            nameof(ShowClearButton),
            typeof(bool),
            typeof(AutoComplete),
            new PropertyMetadata(false));

        public bool ShowClearButton
        {
            get { return (bool)GetValue(ShowClearButtonProperty); }
            set { SetValue(ShowClearButtonProperty, value); }
        }

        /// <summary>
        /// When true, FocusElementOnClose does not call MoveFocus in the cases where no targeted
        /// focus-out applies, including Tab.
        /// </summary>
        public static readonly DependencyProperty SkipDoubleFocusMoveProperty = DependencyProperty.Register(
            nameof(SkipDoubleFocusMove),
            typeof(bool),
            typeof(AutoComplete),
            new PropertyMetadata(false));

        public bool SkipDoubleFocusMove
        {
            get { return (bool)GetValue(SkipDoubleFocusMoveProperty); }
            set { SetValue(SkipDoubleFocusMoveProperty, value); }
        }

        /// <summary>
        /// After the user answers No to the add-new prompt, clears Search and puts focus back into
        /// the text box.
        /// </summary>
        public static readonly DependencyProperty ClearAndFocusAfterDiscardAddNewProperty = DependencyProperty.Register(
            nameof(ClearAndFocusAfterDiscardAddNew),
            typeof(bool),
            typeof(AutoComplete),
            new PropertyMetadata(false));

        public bool ClearAndFocusAfterDiscardAddNew
        {
            get { return (bool)GetValue(ClearAndFocusAfterDiscardAddNewProperty); }
            set { SetValue(ClearAndFocusAfterDiscardAddNewProperty, value); }
        }

        public static readonly DependencyProperty IsAddNewCommandDisabledProperty = DependencyProperty.Register(
            nameof(IsAddNewCommandDisabled),
            typeof(bool),
            typeof(AutoComplete),
            new UIPropertyMetadata(false));

        public bool IsAddNewCommandDisabled
        {
            get { return (bool)GetValue(IsAddNewCommandDisabledProperty); }
            set { SetValue(IsAddNewCommandDisabledProperty, BooleanBoxes.Box(value)); }
        }

        /// <summary>
        /// FocusOnStart and OpenOnLoad are read only in Initialize, so they must be set before the
        /// template is applied to have any effect.
        /// </summary>
        public bool FocusOnStart { get; set; }

        public bool OpenOnLoad { get; set; }

        /// <summary>
        /// When true, Up and Down in the list both move the highlight and select the row through
        /// SetItem. When false, they only move keyboard focus.
        /// </summary>
        public bool SelectItemByUpDownKeys { get; set; }

        /// <summary>
        /// When true, a chosen item leaves the text empty. The Enter paths also clear ItemsSource
        /// after committing.
        /// </summary>
        public bool ClearSearchAfterSelect { get; set; }

        /// <summary>
        /// When true, ForceSearchOnOpen searches with the current Search text. When false, it
        /// searches with null, which loads unfiltered results.
        /// </summary>
        public bool SearchByCriteriaOnOpen { get; set; }

        /// <summary>
        /// Name of a bool property on the items. In SearchСoincidentalItem, an item whose property
        /// is true is skipped by the display-name match. When this name is set at all, ToString and
        /// IMultiSearchComparable matches are not accepted.
        /// </summary>
        public string LockIfTrue { get; set; }

        /// <summary>
        /// When true, Ctrl+Down does not open a closed popup.
        /// </summary>
        public bool RestrictOpenOnKeyDown { get; set; }

        public static readonly DependencyProperty SearchProperty = DependencyProperty.Register(
            nameof(Search),
            typeof(string),
            typeof(AutoComplete),
            new UIPropertyMetadata(null));

        /// <summary>
        /// The query text. SetItem writes the chosen item's display name into it, and the debounced
        /// search and SearchСoincidentalItem read it. The text box text is written separately
        /// alongside it.
        /// </summary>
        public string Search
        {
            get { return (string)GetValue(SearchProperty); }
            set { SetValue(SearchProperty, value); }
        }

        public bool IgnoreFocusOutControlText { get; set; }

        public static readonly DependencyProperty WidthModeProperty = DependencyProperty.Register(
            nameof(WidthMode),
            typeof(AutoCompleteWidthMode),
            typeof(AutoComplete),
            new PropertyMetadata(AutoCompleteWidthMode.Full));

        public AutoCompleteWidthMode WidthMode
        {
            get => (AutoCompleteWidthMode)GetValue(WidthModeProperty);
            set => SetValue(WidthModeProperty, value);
        }

        /// <summary>
        /// Passed to ItemSearchMultiplicatorHelper, which cuts a multiplicator out of the search
        /// text before searching or comparing. The parsed value is stored in Multiplicator.
        /// </summary>
        public bool SupportMultiplicator { get; set; }

        public static readonly DependencyProperty MultiplicatorProperty = DependencyProperty.Register(
            nameof(Multiplicator),
            typeof(decimal?),
            typeof(AutoComplete),
            new PropertyMetadata(null));

        public decimal? Multiplicator
        {
            get { return (decimal?)GetValue(MultiplicatorProperty); }
            set { SetValue(MultiplicatorProperty, value); }
        }

        /// <summary>
        /// Called from SearchWithTimer with _timerInterval for each keystroke or paste that should
        /// trigger a search.
        /// </summary>
        private readonly Debouncer _debouncer;

        /// <summary>
        /// 500 ms. It is the debounce interval, and also the pause after an explicit ExecuteSearch
        /// before the code inspects ItemsSource for results.
        /// </summary>
        private readonly TimeSpan _timerInterval = TimeSpan.FromMilliseconds(500);

        public TextBox TbxSearch { get; private set; }

        /// <summary>
        /// PopupCtrl and TbxSearch come from the template. ItemsCtrl, BtnAdd, AddButtonBlock and
        /// TrumbCtrl are created by BuildPopupContent, so they stay null until the popup content is
        /// first built.
        /// </summary>
        protected Popup PopupCtrl { get; private set; }

        protected ListBox ItemsCtrl { get; private set; }

        protected Button BtnAdd { get; private set; }

        protected Button ClearButton { get; private set; }

        protected StackPanel AddButtonBlock { get; private set; }

        protected Thumb TrumbCtrl { get; private set; }

        /// <summary>
        /// Holds either a FrameworkElement found by name or a GridColumn, and FocusOut switches on
        /// which one it is. It is set asynchronously by FindElementForFocus about 100 ms after
        /// Initialize.
        /// </summary>
        private object ElementForFocus { get; set; }

        /// <summary>
        /// Page size for the search command. Skip is the row offset: ExecuteSearch resets it to 0
        /// and each LoadMore adds Take, so after two successful load-mores with Take 50 it is 100.
        /// </summary>
        public int Take { get; set; } = 50;

        protected int Skip;

        /// <summary>
        /// Re-entrancy flag. While it is true, OnSelectedItemChanged ignores SelectedItem changes
        /// and TbxSearch_KeyUp returns early.
        /// </summary>
        protected bool SuppressEvent;

        /// <summary>
        /// Set only around OpenPopup after typing or pasting. ForceSearchOnOpen skips its own
        /// search while it is true, so a debounced search is not doubled by an open-triggered one.
        /// </summary>
        protected bool SuppressPopupSearch;

        /// <summary>
        /// Allows only one LoadMore request at a time. It is re-enabled 100 ms after the request
        /// finishes.
        /// </summary>
        private bool _canLoadMore = true;

        /// <summary>
        /// Set by ForceSearchOnOpen and cleared when the popup closes. While it is set, LoadMore
        /// pages with a null search so later pages match the unfiltered first page.
        /// </summary>
        private bool _forceOpenAll;

        /// <summary>
        /// Makes the first targeted focus-out wait 1000 ms. Later ones wait 100 ms.
        /// </summary>
        private bool _firstTimeFocusOutJump = true;

        /// <summary>
        /// Index of the keyboard row in the list. -1 means none, and FocusAndSet clamps it into
        /// range before use.
        /// </summary>
        protected int FocusedIndex = -1;

        /// <summary>
        /// Ensures BuildPopupContent and its event wiring run once per control.
        /// </summary>
        private bool _isPopupContentInitialized;

        /// <summary>
        /// Remembers which ScrollViewer already has the scroll handler, so repeated Loaded events
        /// on the ListBox do not attach it again.
        /// </summary>
        private ScrollViewer _loadMoreScrollViewer;

        /// <summary>
        /// Invoked by the list's scroll handler when the view reaches the bottom. It runs LoadMore
        /// with the current Search.
        /// </summary>
        public ICommand RaiseLoadMoreCommand { get; }

        public AutoComplete()
        {
            RaiseLoadMoreCommand = new DelegateCommand(LoadMore);
            _debouncer = new Debouncer();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Initialize();
        }

        /// <summary>
        /// Order matters here. Parts are found first because every later step uses them, and popup
        /// content is built before focus and OpenPopup when OpenOnLoad is set. FindElementForFocus
        /// returns at its first await, so ElementForFocus is still unset while AttachEvents runs.
        /// </summary>
        protected void Initialize()
        {
            PopupCtrl = Template.FindName("Popup", this) as Popup;
            TbxSearch = Template.FindName(nameof(TbxSearch), this) as TextBox;
            ClearButton = Template.FindName(nameof(ClearButton), this) as Button;

            if (OpenOnLoad)
            {
                EnsurePopupContentInitialized();
            }

            if (FocusOnStart)
            {
                FocusTextBox();
            }

            if (OpenOnLoad)
            {
                OpenPopup();
            }

            FindElementForFocus();

            AttachEvents();
            ShowAddBlock();
            RecalculateWidth();
        }

        /// <summary>
        /// Lazily builds the popup's inner content on first need: OpenOnLoad, OpenPopup, or
        /// IsDropDownOpen turning true. It then attaches the content's events and applies the
        /// add-button visibility to the new block.
        /// </summary>
        private void EnsurePopupContentInitialized()
        {
            if (_isPopupContentInitialized)
            {
                return;
            }

            BuildPopupContent();
            _isPopupContentInitialized = true;
            AttachPopupContentEvents();
            ShowAddBlock();
        }

        /// <summary>
        /// Layout: a bordered Grid whose auto-height row 0 holds the add-button block, collapsed
        /// until ShowAddBlock shows it. Row 1 holds the ListBox with the resize Thumb overlaid at
        /// its bottom-right corner. Returns without building anything when the template has no
        /// popup.
        /// </summary>
        private void BuildPopupContent()
        {
            if (PopupCtrl == null)
            {
                return;
            }

            var border = new Border
            {
                BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#90A4AE")),
                BorderThickness = new Thickness(1),
                Background = Brushes.White
            };

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Auto
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            });

            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Visibility = Visibility.Collapsed
            };
            AddButtonBlock = stackPanel;

            BtnAdd = new Button
            {
                Tag = "ADD NEW",
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(5, 3, 5, 3)
            };
            // Font size follows the control's FontSize through a one-way binding, as the list's
            // does below.
            BtnAdd.SetBinding(
                Control.FontSizeProperty,
                new Binding(nameof(FontSize))
                {
                    Source = this,
                    Mode = BindingMode.OneWay
                });
            BtnAdd.SetResourceReference(Control.ForegroundProperty, "ThemePrimaryBrush");
            BtnAdd.SetResourceReference(StyleProperty, "AddButtonWithTextStyle");

            var border2 = new Grid
            {
                Height = 1,
                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C7D1D6")),
                Margin = new Thickness(0, 0, 0, 3),
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            AddButtonBlock.Children.Add(BtnAdd);
            AddButtonBlock.Children.Add(border2);

            // IsSynchronizedWithCurrentItem is false, so the list's selection does not follow the
            // current item of the bound collection's view.
            ItemsCtrl = new ListBox
            {
                BorderBrush = Brushes.Transparent,
                HorizontalContentAlignment = HorizontalAlignment.Stretch,
                Width = double.NaN,
                Height = double.NaN,
                BorderThickness = new Thickness(1),
                IsSynchronizedWithCurrentItem = false
            };
            ScrollViewer.SetHorizontalScrollBarVisibility(ItemsCtrl, ScrollBarVisibility.Disabled);
            Grid.SetRow(ItemsCtrl, 1);
            Grid.SetIsSharedSizeScope(ItemsCtrl, true);
            ItemsCtrl.DataContext = this;
            ItemsCtrl.SetBinding(
                ItemsControl.ItemsSourceProperty,
                new Binding(nameof(ItemsSource))
                {
                    Source = this,
                    Mode = BindingMode.OneWay
                });
            // One-way from the control. A row the user highlights does not flow back through this
            // binding, so the key and mouse handlers copy ItemsCtrl.SelectedItem into SelectedItem
            // or SetItem themselves.
            ItemsCtrl.SetBinding(
                Selector.SelectedItemProperty,
                new Binding(nameof(SelectedItem))
                {
                    Source = this,
                    Mode = BindingMode.OneWay
                });
            ItemsCtrl.SetBinding(
                Control.FontSizeProperty,
                new Binding(nameof(FontSize))
                {
                    Source = this,
                    Mode = BindingMode.OneWay
                });
            ItemsCtrl.SetBinding(
                ItemsControl.ItemContainerStyleProperty,
                new Binding(nameof(ItemContainerStyle))
                {
                    Source = this,
                    Mode = BindingMode.OneWay
                });

            // Recycling VirtualizingStackPanel: containers exist only for realized rows.
            // ContainerFromIndex and ContainerFromItem can therefore return null for off-screen
            // rows, which the callers handle with null-conditional access.
            var itemsPanelTemplate = new ItemsPanelTemplate();
            var factory = new FrameworkElementFactory(typeof(VirtualizingStackPanel));
            factory.SetValue(VirtualizingStackPanel.VirtualizationModeProperty, VirtualizationMode.Recycling);
            factory.SetValue(ScrollViewer.CanContentScrollProperty, true);
            itemsPanelTemplate.VisualTree = factory;
            ItemsCtrl.ItemsPanel = itemsPanelTemplate;

            // The ScrollViewer exists only after the ListBox template is applied, so it is looked
            // up on Loaded. The handler is attached once per ScrollViewer instance.
            ItemsCtrl.Loaded += (_, _) =>
            {
                var scrollViewer = ItemsCtrl.FindVisualChildren<ScrollViewer>().FirstOrDefault();
                if (scrollViewer != null && scrollViewer != _loadMoreScrollViewer)
                {
                    _loadMoreScrollViewer = scrollViewer;
                    scrollViewer.ScrollChanged += (s, args) =>
                    {
                        // Only downward scrolling can trigger paging.
                        if (args.VerticalChange <= 0)
                        {
                            return;
                        }

                        var senderScrollViewer = s as ScrollViewer;
                        // Fires when the offset sits exactly at the bottom and there is something
                        // to scroll. For example, ScrollableHeight 40 with VerticalOffset 40
                        // fires, while ScrollableHeight 0 (all rows fit) never fires.
                        if (senderScrollViewer != null && Math.Abs(senderScrollViewer.ScrollableHeight - senderScrollViewer.VerticalOffset) == 0 &&
                            Math.Abs(senderScrollViewer.ScrollableHeight) > 0)
                        {
                            RaiseLoadMoreCommand?.Execute(args);
                        }
                    };
                }
            };

            // Resize grip in row 1 at the bottom-right. TrumbCtrl_DragDelta applies the drag to
            // the popup size.
            TrumbCtrl = new Thumb
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Cursor = Cursors.SizeNWSE
            };
            Grid.SetRow(TrumbCtrl, 1);

            var controlTemplate = new ControlTemplate(typeof(Thumb));
            var frameworkElementFactory = new FrameworkElementFactory(typeof(Image));
            frameworkElementFactory.SetValue(Image.StretchProperty, Stretch.None);
            frameworkElementFactory.SetValue(Image.SourceProperty,
                new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/OMS;component/Resources/corner.png")));
            controlTemplate.VisualTree = frameworkElementFactory;
            TrumbCtrl.Template = controlTemplate;

            grid.Children.Add(AddButtonBlock);
            grid.Children.Add(ItemsCtrl);
            grid.Children.Add(TrumbCtrl);

            border.Child = grid;
            PopupCtrl.Child = border;
        }

        protected virtual void AttachEvents()
        {
            if (_isPopupContentInitialized)
            {
                AttachPopupContentEvents();
            }

            if (ClearButton != null)
            {
                // Clears the selection and text through SetItem(null). The button-up is marked
                // handled so it goes no further.
                ClearButton.PreviewMouseLeftButtonUp += (o, e) =>
                {
                    SetItem(null);
                    e.Handled = true;
                };

                // Visibility is recomputed whenever any of its inputs (the button's own
                // visibility, focus, enabled state, hit-testing, text) may have changed.
                ClearButton.IsVisibleChanged += (sender, args) => SetClearButtonVisibility();
                LostFocus += (sender, args) => SetClearButtonVisibility();
                IsEnabledChanged += (sender, args) => SetClearButtonVisibility();
                IsHitTestVisibleChanged += (sender, args) => SetClearButtonVisibility();
                SetClearButtonVisibility();
            }

            GotFocus += AutocompleteGotFocus;

            if (TbxSearch != null)
            {
                TbxSearch.KeyUp += TbxSearch_KeyUp;
                TbxSearch.KeyDown += TbxSearch_KeyDown;
                TbxSearch.TextChanged += (sender, args) => SetClearButtonVisibility();
                // Each of these handlers assumes TbxSearch exists. Paste also goes through the
                // search path because pasting from the context menu raises no key events.
                TbxSearch.PreviewLostKeyboardFocus += TbxSearch_PreviewLostKeyboardFocus;
                DataObject.AddPastingHandler(TbxSearch, PasteFromContextMenuHandler);
            }

            if (PopupCtrl != null)
            {
                // Popup closing clears _forceOpenAll and may move focus onward.
                PopupCtrl.Closed += PopupCtrl_Closed;
            }

            // Applies the current IsEnabled once now, and again on every later change.
            SetIsEnabled();
            IsEnabledChanged += AutoComplete_IsEnabledChanged;
        }

        private void AttachPopupContentEvents()
        {
            if (BtnAdd != null)
            {
                BtnAdd.PreviewMouseLeftButtonUp += (o, e) => ExecuteAddNew();
            }

            if (TrumbCtrl != null)
            {
                TrumbCtrl.DragDelta += TrumbCtrl_DragDelta;
            }

            if (ItemsCtrl != null)
            {
                ItemsCtrl.PreviewKeyDown += ItemsCtrl_PreviewKeyDown;
                ItemsCtrl.PreviewMouseDown += ItemsCtrlOnPreviewMouseDown;
                ItemsCtrl.PreviewMouseLeftButtonUp += ItemsCtrl_PreviewMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Marking PreviewLostKeyboardFocus handled cancels the focus change. Focus therefore stays
        /// in the text box while the popup is open, instead of moving into a grid cell editor.
        /// </summary>
        private void TbxSearch_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus is LightweightCellEditor)
            {
                if (PopupCtrl?.IsOpen ?? false)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same sequence as plain typing in TbxSearch_KeyUp: a debounced search, then opening the
        /// popup with SuppressPopupSearch set so the open does not start a second, unfiltered
        /// search.
        /// </summary>
        private void PasteFromContextMenuHandler(object sender, DataObjectPastingEventArgs e)
        {
            SearchWithTimer();
            SuppressPopupSearch = true;
            OpenPopup();
            SuppressPopupSearch = false;
        }

        private void AutoComplete_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetIsEnabled();
        }

        /// <summary>
        /// A disabled control makes the text box read-only rather than disabled.
        /// </summary>
        private void SetIsEnabled()
        {
            if (TbxSearch != null)
            {
                TbxSearch.IsReadOnly = !IsEnabled;
            }
        }

        /// <summary>
        /// When this control holds mouse capture and the click lands on the control itself rather
        /// than on a child, the drop-down is closed and capture released. Every mouse-down is
        /// marked handled so it does not bubble to ancestors.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (Equals(Mouse.Captured, this) && Equals(e.OriginalSource, this))
            {
                SetCurrentValue(IsDropDownOpenProperty, false);
                ReleaseMouseCapture();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Records TbxSearch as the focused element of this control's focus scope, then refreshes
        /// the clear button.
        /// </summary>
        private void AutocompleteGotFocus(object sender, RoutedEventArgs e)
        {
            FocusManager.SetFocusedElement(this, TbxSearch);
            SetClearButtonVisibility();
        }

        /// <summary>
        /// Clearing _forceOpenAll here makes later paging use the typed search again. Focus moves
        /// on only when there is a focus target or a focus-out command.
        /// </summary>
        private void PopupCtrl_Closed(object sender, EventArgs e)
        {
            _forceOpenAll = false;

            if (ElementForFocus != null || FocusOutCommand != null)
            {
                FocusElementOnClose();
            }
        }

        /// <summary>
        /// An async void key handler. The text box is disabled while a key is processed, and each
        /// return path after that point re-enables it. Enter and Tab commit or resolve the text,
        /// Down opens or enters the list, Escape closes, and other unmodified keys trigger a
        /// search.
        /// </summary>
        private async void TbxSearch_KeyUp(object sender, KeyEventArgs e)
        {
            // This also swallows every key released while only Ctrl is held, except Down, which
            // opens the list. Ctrl+V also reaches the search branch further down because
            // Keyboard.Modifiers can differ from the event's snapshot.
            if (e.Key == Key.C && e.KeyboardDevice.Modifiers == ModifierKeys.Control ||
                e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key != Key.Down)
            {
                e.Handled = true;
                return;
            }

            // A disabled or non-hit-testable control swallows key releases without searching.
            if (!IsHitTestVisible || !IsEnabled)
            {
                e.Handled = true;
                return;
            }

            // SuppressEvent is true while a selection is being committed. Up with the popup closed
            // has nothing to navigate.
            if (SuppressEvent || (e.Key == Key.Up && PopupCtrl?.IsOpen != true))
            {
                return;
            }

            // Disabling the text box during awaited searches and delays stops further key events
            // from interleaving with this one.
            TbxSearch.IsEnabled = false;

            if (ExactMatchOnly && e.Key == Key.Enter)
            {
                await HandleExactMatchEnter();
                TbxSearch.IsEnabled = true;
                return;
            }

            // Only items implementing IItem are collected. This list is used only to preselect the
            // first result on Enter.
            var ilist = new List<IItem>();

            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                {
                    if (item is IItem dlIitem)
                    {
                        ilist.Add(dlIitem);
                    }
                }
            }

            // Enter with more than one result and no highlighted row highlights the first IItem.
            // For example, three results with none highlighted make Enter commit ilist[0] in the
            // next block.
            if (e.Key == Key.Enter && ilist.Count > 1 && IsDropDownOpen)
            {
                if (ItemsCtrl?.SelectedItem == null)
                {
                    ItemsCtrl.SelectedItem = ilist[0];
                }
            }

            // Commits the highlighted row. SuppressEvent is set first so SetItem's assignment to
            // SelectedItem does not loop back through OnSelectedItemChanged.
            if (e.Key == Key.Enter && IsDropDownOpen && ItemsCtrl?.SelectedItem != null)
            {
                var prevSuppress = SuppressEvent;
                SuppressEvent = true;
                SetItem(ItemsCtrl.SelectedItem);

                if (ClearSearchAfterSelect && ItemsSource != null)
                {
                    ItemsSource.Clear();
                }

                if (PopupCtrl?.IsOpen ?? false)
                {
                    ClosePopup();
                }

                if (!LeaveFocusAfterSelect || e.Key == Key.Tab)
                {
                    FocusElementOnClose(e.Key);
                    SuppressEvent = prevSuppress;
                }
                else
                {
                    // With LeaveFocusAfterSelect, the selection is dropped and focus returns to
                    // the text box. SuppressEvent is still true here, so this assignment bypasses
                    // SetItem and the text keeps what SetItem wrote.
                    SelectedItem = null;
                    FocusTextBox();
                }
            }
            else if (e.Key == Key.Tab || e.Key == Key.Enter)
            {
                // Enter on blank text with nothing selected only refocuses the text box.
                if (e.Key == Key.Enter && SelectedItem == null && TbxSearch != null && string.IsNullOrWhiteSpace(TbxSearch.Text))
                {
                    TbxSearch.IsEnabled = true;
                    FocusTextBox();
                    return;
                }

                // Typed text with no selection: searches immediately instead of waiting for the
                // debounce, then pauses _timerInterval before checking the results.
                if (SelectedItem == null && !string.IsNullOrWhiteSpace(Search))
                {
                    await ExecuteSearch(Search);
                    await Task.Delay(_timerInterval);
                }

                object itemSearch = null;

                // Looks for a loaded item whose ISearchComparable.Compare accepts the typed text.
                if (SelectedItem == null && !string.IsNullOrEmpty(TbxSearch.Text))
                {
                    itemSearch = SearchInSourceByComparer(TbxSearch.Text);
                }

                if (SelectedItem == null && itemSearch == null)
                {
                    // Exactly one result plus non-blank text selects that result directly. For
                    // example, typing text that returns one row and pressing Tab picks that row.
                    if (ItemsSource?.Count == 1)
                    {
                        if (!string.IsNullOrWhiteSpace(TbxSearch?.Text))
                        {
                            ClosePopup();
                            SetItem(ItemsSource[0]);
                            TbxSearch.IsEnabled = true;
                            return;
                        }
                    }
                }

                // With an add-new dialog command, unmatched text opens the dialog with Search as
                // its parameter, since SelectedItem is null here. After 150 ms the text box is
                // focused again.
                if (SelectedItem == null && itemSearch == null && AddNewDialogCommand != null)
                {
                    ClosePopup();
                    AddNewDialogCommand?.Execute(SelectedItem == null ? Search : string.Empty);
                    await Task.Delay(150);
                    TbxSearch?.Focus();
                }
                else if (SelectedItem == null && !string.IsNullOrEmpty(TbxSearch.Text))
                {
                    if (itemSearch != null)
                    {
                        SetItem(itemSearch);
                    }

                    if (itemSearch == null)
                    {
                        if (ItemsSource?.Count > 0)
                        {
                            itemSearch = ItemsSource[0];
                            SetItem(itemSearch);
                        }
                    }

                    if (itemSearch != null)
                    {
                        if (PopupCtrl?.IsOpen ?? false)
                        {
                            ClosePopup();
                        }

                        if (!LeaveFocusAfterSelect || e.Key == Key.Tab)
                        {
                            FocusElementOnClose(e.Key);
                        }
                        else if (LeaveFocusAfterSelect)
                        {
                            FocusTextBox();
                        }

                        TbxSearch.IsEnabled = true;
                        return;
                    }

                    // Reached only when nothing could be chosen, that is, ItemsSource is null or
                    // empty. The user is asked whether to add the text, and the text box is made
                    // non-focusable until the Yes/No box returns.
                    if (AddNewCommand != null)
                    {
                        TbxSearch.Focusable = false;
                        var message = string.Format(
                            !string.IsNullOrEmpty(AddNewMessage) ? AddNewMessage : Dictionary.m_controlAddNewMessage,
                            TbxSearch.Text);
                        ClosePopup();

                        bool result = MessageBox.Show(message, "SquidERP", MessageBoxButton.YesNo) == MessageBoxResult.Yes;

                        TbxSearch.Focusable = true;
                        if (result)
                        {
                            ExecuteAddNew();
                        }
                        else if (ClearAndFocusAfterDiscardAddNew)
                        {
                            Search = string.Empty;
                            FocusTextBox();
                        }
                    }
                }
                else if (SelectedItem != null)
                {
                    ClosePopup();
                    FocusElementOnClose(e.Key);
                }
                else if (!LeaveFocusAfterSelect || e.Key == Key.Tab)
                {
                    FocusElementOnClose(e.Key);
                }
            }
            else if (e.Key == Key.Down)
            {
                // Ctrl+Down on a closed popup opens it, and when a selection exists among several
                // results it focuses that selection's row. Otherwise Down moves keyboard focus
                // into the list at FocusedIndex, starting at 0.
                if (PopupCtrl?.IsOpen != true && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    if (!RestrictOpenOnKeyDown)
                    {
                        if (ItemsSource?.Count > 1 && SelectedItem != null)
                        {
                            OpenAndFocus();
                        }
                        else
                        {
                            OpenPopup();
                        }
                    }
                }
                else
                {
                    if (FocusedIndex < 0)
                    {
                        FocusedIndex = 0;
                    }

                    ItemsCtrl?.Focus();
                    // Only focuses the row unless SelectItemByUpDownKeys is set, in which case the
                    // row is also selected.
                    FocusAndSet(!SelectItemByUpDownKeys);
                }
            }
            else if (e.Key == Key.Escape)
            {
                ClosePopup();
            }
            else if (e.Key != Key.Down && e.Key != Key.Up && e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl && e.Key != Key.Left && e.Key != Key.Right &&
                     Keyboard.Modifiers == ModifierKeys.None ||
                     (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V))
            {
                // Typing that no longer matches any item drops the selection but keeps the text
                // (clearIfNull false). For example, with an item selected, changing Search to text
                // no item's name or ToString equals clears SelectedItem and leaves the typed text.
                if (SearchСoincidentalItem() == -1 && SelectedItem != null)
                {
                    SetItem(null, false);
                }

                SearchWithTimer();
                SuppressPopupSearch = true;
                OpenPopup();
                SuppressPopupSearch = false;
            }

            TbxSearch.IsEnabled = true;
        }

        /// <summary>
        /// Handles arrow navigation inside the list and Enter to commit. Up and Down skip rows
        /// whose container is disabled and stop at the ends.
        /// </summary>
        private async void ItemsCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                // At the first row Up is swallowed and nothing moves.
                if (FocusedIndex == 0)
                {
                    e.Handled = true;
                    return;
                }

                bool enabled = false;

                // Steps up until an enabled row is found. Index 0 is accepted without checking.
                // For example, from 3 with row 2 disabled and row 1 enabled, the loop lands on 1.
                do
                {
                    FocusedIndex--;

                    if (FocusedIndex <= 0)
                    {
                        FocusedIndex = 0;

                        break;
                    }

                    enabled = (ItemsCtrl.ItemContainerGenerator.ContainerFromIndex(FocusedIndex) as ListBoxItem)?.IsEnabled ?? true;
                } while (!enabled);

                FocusAndSet(!SelectItemByUpDownKeys);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                // At the last row Down is swallowed and nothing moves.
                if (ItemsSource != null && FocusedIndex == ItemsSource.Count - 1)
                {
                    e.Handled = true;
                    TbxSearch.IsEnabled = true;
                    return;
                }

                bool enabled;

                do
                {
                    FocusedIndex++;

                    // Overshooting the end clamps to the last row, for example index 10 in a
                    // 10-item list becomes 9.
                    if (ItemsSource != null && FocusedIndex > ItemsSource.Count - 1)
                    {
                        FocusedIndex = ItemsSource.Count - 1;
                        break;
                    }

                    // As in the Up branch, a container missing because of virtualization counts as
                    // enabled.
                    enabled = (ItemsCtrl.ItemContainerGenerator.ContainerFromIndex(FocusedIndex) as ListBoxItem)?.IsEnabled ?? true;
                } while (!enabled);

                FocusAndSet(!SelectItemByUpDownKeys);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter && !e.Handled)
            {
                TbxSearch.IsEnabled = false;
                ClosePopup();

                // Commits the row at FocusedIndex only when it is a different object (reference
                // comparison) from the current selection.
                if (FocusedIndex != -1 && ItemsSource[FocusedIndex] != SelectedItem)
                {
                    SetItem(ItemsSource[FocusedIndex]);

                    if (ClearSearchAfterSelect && ItemsSource != null)
                    {
                        ItemsSource.Clear();
                    }
                }

                // Moves focus onward when a target exists. Otherwise the text box is refocused
                // after 100 ms, once the popup close has been processed.
                if (ElementForFocus != null || FocusOutCommand != null)
                {
                    FocusElementOnClose(e.Key);
                }
                else
                {
                    await Task.Delay(100);

                    TbxSearch.Focus();
                }

                e.Handled = true;
                TbxSearch.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles keys on press, before TbxSearch_KeyUp sees their release. Ctrl+C and a pressed
        /// Ctrl key are swallowed.
        /// </summary>
        private void TbxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.C || e.Key == Key.LeftCtrl)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    e.Handled = true;
                    return;
                }
            }

            // An unusable control marks every key handled. The inner test decides when focus is
            // also passed to the next element, wrapping around the tab order.
            if (!IsHitTestVisible || !IsEnabled)
            {
                if (e.Key == Key.Tab && !IsHitTestVisible || !IsEnabled)
                {
                    var request = new TraversalRequest(FocusNavigationDirection.Next) { Wrapped = true };
                    (sender as Control).MoveFocus(request);
                }

                e.Handled = true;
                return;
            }

            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                // Marking Enter or Tab handled on press stops Tab's default focus move.
                // TbxSearch_KeyUp then handles unmatched text with the add-new flow.
                if (IsHitTestVisible && SelectedItem == null && !string.IsNullOrEmpty(TbxSearch.Text) && AddNewCommand != null)
                {
                    e.Handled = true;
                }
            }

            // Tab with exactly one result and non-blank text selects it. This assignment goes
            // through OnSelectedItemChanged, so SetItem runs and SelectionChanged is raised.
            if (e.Key == Key.Tab)
            {
                if (ItemsSource?.Count == 1)
                {
                    if (!string.IsNullOrWhiteSpace(TbxSearch?.Text))
                    {
                        SelectedItem = ItemsSource[0];
                    }
                }

                if (IsDropDownOpen)
                {
                    ClosePopup();
                }
            }
        }

        /// <summary>
        /// A mouse press in the list moves focus onward, or returns it to the text box after 100
        /// ms. Committing the clicked row happens on button-up.
        /// </summary>
        private async void ItemsCtrlOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                if (ElementForFocus != null || FocusOutCommand != null)
                {
                    FocusElementOnClose();
                }
                else
                {
                    await Task.Delay(100);

                    TbxSearch.Focus();
                }
            }
        }

        /// <summary>
        /// Drag resizing. An auto (NaN) size is first seeded from the rendered child size plus the
        /// drag delta. Later drags apply only strictly between Min and Max: with Height 300, a drag
        /// of +20 gives 320 only when MinHeight &lt; 320 &lt; MaxHeight.
        /// </summary>
        private void TrumbCtrl_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var yadjust = PopupCtrl.Height + e.VerticalChange;
            var xadjust = PopupCtrl.Width + e.HorizontalChange;

            if (double.IsNaN(yadjust))
            {
                PopupCtrl.Height = PopupCtrl.Child.RenderSize.Height + e.VerticalChange;
            }

            if (double.IsNaN(xadjust))
            {
                PopupCtrl.Width = PopupCtrl.Child.RenderSize.Width + e.HorizontalChange;
            }

            if (!double.IsNaN(yadjust) && yadjust < PopupCtrl.MaxHeight && yadjust > PopupCtrl.MinHeight)
            {
                PopupCtrl.Height = yadjust;
            }

            if (!double.IsNaN(xadjust) && xadjust < PopupCtrl.MaxWidth && xadjust > PopupCtrl.MinWidth)
            {
                PopupCtrl.Width = xadjust;
            }
        }

        /// <summary>
        /// Commits the clicked row. FocusElementOnClose returns at its first await, so SelectedItem
        /// is assigned, through OnSelectedItemChanged and SelectionChanged, before focus actually
        /// moves.
        /// </summary>
        private void ItemsCtrl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ItemsCtrl.SelectedItem == null)
            {
                return;
            }

            ClosePopup();

            if (!LeaveFocusAfterSelect)
            {
                FocusElementOnClose();
            }

            SelectedItem = ItemsCtrl.SelectedItem;
        }

        /// <summary>
        /// When true, a choice made with Enter or the mouse keeps or returns focus to the text box
        /// instead of moving on. Tab still moves on.
        /// </summary>
        public bool LeaveFocusAfterSelect { get; set; }

        /// <summary>
        /// The clear button shows only when ShowClearButton is set, the text is non-empty, the
        /// control is enabled and hit-testable, and either focus is on the control or text box or
        /// the drop-down is open. Assumes TbxSearch exists whenever ClearButton does.
        /// </summary>
        private void SetClearButtonVisibility()
        {
            if (ClearButton != null)
            {
                if (ShowClearButton)
                {
                    ClearButton.Visibility = !string.IsNullOrEmpty(TbxSearch.Text) &&
                                             IsEnabled &&
                                             IsHitTestVisible &&
                                             (IsFocused || Equals(Keyboard.FocusedElement, TbxSearch) || IsDropDownOpen)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                }
                else
                {
                    ClearButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Raised only from OnSelectedItemChanged, so only for SelectedItem changes made while
        /// SuppressEvent is false. Selections committed through the Enter paths, which set
        /// SuppressEvent first, do not raise it.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Focuses the control, then the text box after 100 ms plus FocusTextBox's own 250 ms
        /// delay. Popup state is left unchanged.
        /// </summary>
        public async Task FocusAndOpen()
        {
            if (!IsFocused)
            {
                Focus();
            }

            await Task.Delay(100);
            FocusTextBox();
        }

        /// <summary>
        /// With a selection, opens and focuses that row. Otherwise opens, loads an unfiltered page
        /// when the list is empty (waiting _timerInterval for it), focuses the first realized row
        /// and syncs FocusedIndex with the list's SelectedIndex.
        /// </summary>
        public async void OpenFirstItem()
        {
            if (SelectedItem != null)
            {
                OpenAndFocus();
            }
            else
            {
                OpenPopup();

                if (ItemsCtrl.Items.Count == 0)
                {
                    await ExecuteSearch(null);
                    await Task.Delay(_timerInterval);
                }

                (ItemsCtrl.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem)?.Focus();
                FocusedIndex = ItemsCtrl.SelectedIndex;

                if (FocusedIndex >= 0)
                {
                    if (ItemsCtrl?.Items[FocusedIndex] != null)
                    {
                        ItemsCtrl.ScrollIntoView(ItemsCtrl.Items[FocusedIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the popup content first, so it is always present once the popup is shown. Assumes
        /// the template supplied a popup.
        /// </summary>
        protected virtual void OpenPopup()
        {
            EnsurePopupContentInitialized();
            PopupCtrl.IsOpen = true;
        }

        protected virtual void ClosePopup()
        {
            if (PopupCtrl != null)
            {
                PopupCtrl.IsOpen = false;
            }
        }

        /// <summary>
        /// Chooses the direction from IsDropDownOpen, not from the popup's own IsOpen.
        /// </summary>
        protected virtual void OpenOrClose()
        {
            if (IsDropDownOpen)
            {
                ClosePopup();
            }
            else
            {
                OpenPopup();
            }
        }

        private void OpenAndFocus()
        {
            if (!IsFocused)
            {
                Focus();
            }

            OpenPopup();
            FocusSelectedItem();
        }

        /// <summary>
        /// Central selection routine used by every commit, clear and external SelectedItem change.
        /// It may seed an empty list, assigns SelectedItem under SuppressEvent, focuses the row,
        /// then sets the text to the item's display name, to empty, or clears it for null.
        /// clearIfNull false drops the selection but keeps typed text.
        /// </summary>
        protected virtual void SetItem(object item, bool clearIfNull = true)
        {
            bool selectedChanged;

            // Puts the item into an empty list so the ListBox can show and select it, unless
            // DoNotFillItemSourceWhenEmpty is set.
            if (ItemsSource != null && ItemsSource.Count == 0 && item != null && !DoNotFillItemSourceWhenEmpty)
            {
                ItemsSource.Add(item);
            }

            // Reference comparison. Null to null also counts as changed, so clearing twice still
            // resets the text.
            selectedChanged = SelectedItem != item || SelectedItem == null;

            if (selectedChanged)
            {
                SuppressEvent = true;
                SelectedItem = item;
                SuppressEvent = false;
            }

            if (IsDropDownOpen && item != null)
            {
                FocusSelectedItem();
            }

            // Shows the chosen item's display name with the caret at the end. For example, a name
            // of "Bolt M6" sets Search and the text to it and the caret to 7.
            if (!ClearSearchAfterSelect && item != null)
            {
                var name = GetName(SelectedItem);
                Search = name;

                if (TbxSearch != null)
                {
                    TbxSearch.Text = Search;
                    TbxSearch.CaretIndex = RightCarretIndex();
                }
            }

            if (ClearSearchAfterSelect && item != null)
            {
                Search = string.Empty;

                if (TbxSearch != null)
                {
                    TbxSearch.Text = string.Empty;
                }
            }

            // A null item with clearIfNull clears the text when the selection actually changed or
            // the list is null or empty. The non-short-circuit & evaluates both operands, which
            // here have no side effects.
            if (item == null & clearIfNull)
            {
                if (selectedChanged || ItemsSource == null || ItemsSource.Count == 0)
                {
                    Search = null;

                    if (TbxSearch != null)
                    {
                        TbxSearch.Text = string.Empty;
                    }
                }
            }

            // When SelectedItem no longer equals item after the steps above, the text shows the
            // name of the value actually held.
            if (SelectedItem != item && SelectedItem != null)
            {
                var name = GetName(SelectedItem);
                Search = name;

                if (TbxSearch != null)
                {
                    TbxSearch.Text = Search;
                }
            }
        }

        /// <summary>
        /// Runs after ItemsSource is replaced while the drop-down is open. If a new entry matches
        /// the selection by reference or by Id/Hash but is a different object, that slot is
        /// overwritten with SelectedItem so the list's one-way binding finds it by reference. For
        /// example, selected A with Id 7 and new entry B with Id 7 at index 2 give ItemsSource[2] =
        /// A.
        /// </summary>
        protected void OnItemsSourceChanged(IList list)
        {
            if (ItemsSource == null || ItemsSource.Count == 0)
            {
                return;
            }

            if (!IsDropDownOpen)
            {
                return;
            }

            var indexOfSelected = SearchСoincidentalItem(true, true);
            if (indexOfSelected != -1 && ItemsSource[indexOfSelected] != SelectedItem && SelectedItem != null)
            {
                ItemsSource[indexOfSelected] = SelectedItem;
            }
        }

        /// <summary>
        /// Focuses the selected row's container when it is realized, syncs FocusedIndex with the
        /// list's SelectedIndex and scrolls that row into view.
        /// </summary>
        protected virtual void FocusSelectedItem()
        {
            if (SelectedItem == null || ItemsCtrl == null)
            {
                return;
            }

            (ItemsCtrl.ItemContainerGenerator.ContainerFromItem(SelectedItem) as ListBoxItem)?.Focus();
            FocusedIndex = ItemsCtrl.SelectedIndex;

            if (FocusedIndex >= 0)
            {
                if (ItemsCtrl?.Items[FocusedIndex] != null)
                {
                    ItemsCtrl.ScrollIntoView(ItemsCtrl.Items[FocusedIndex]);
                }
            }
        }

        /// <summary>
        /// After 50 ms, inside a GridControl, moves to the next visible focusable column by
        /// VisibleIndex, opens its editor and selects its text. When there is no such column, or no
        /// grid at all, focus traverses to the next element from the text box.
        /// </summary>
        protected async Task MoveFocus()
        {
            await Task.Delay(50);

            var parentDxDataGrid = this.FindParent<GridControl>();
            if (parentDxDataGrid != null)
            {
                var currentColumn = parentDxDataGrid.Columns.FirstOrDefault(x => x.VisibleIndex == parentDxDataGrid.CurrentColumn?.VisibleIndex);
                int currentColumnIndex = 0;
                if (currentColumn != null)
                {
                    currentColumnIndex = currentColumn.VisibleIndex;
                }

                // The compared value is the current column's VisibleIndex, so the filter selects
                // the first column whose VisibleIndex is above it.
                var newColumn = parentDxDataGrid.Columns
                    .OrderBy(x => x.VisibleIndex)
                    .FirstOrDefault(x => x.VisibleIndex > currentColumnIndex && x.AllowFocus && x.Visible);

                if (newColumn == null)
                {
                    var request = new TraversalRequest(FocusNavigationDirection.Next);
                    TbxSearch?.MoveFocus(request);
                }
                else
                {
                    parentDxDataGrid.CurrentColumn = newColumn;
                    parentDxDataGrid.View.ShowEditor();
                    parentDxDataGrid.View.ActiveEditor?.SelectAll();
                }
            }
            else
            {
                var request = new TraversalRequest(FocusNavigationDirection.Next);
                TbxSearch?.MoveFocus(request);
            }

            SetClearButtonVisibility();
        }

        /// <summary>
        /// async void with a 250 ms delay: callers continue immediately and the focus lands later.
        /// </summary>
        protected async void FocusTextBox()
        {
            await Task.Delay(250);
            TbxSearch?.Focus();
        }

        /// <summary>
        /// Clamps FocusedIndex into [0, Count-1], for example 12 in a 10-item list becomes 9.
        /// Selects that row through SetItem only when onlyFocus is false and its container is
        /// enabled or not realized, then focuses the container if it exists.
        /// </summary>
        private void FocusAndSet(bool onlyFocus = false)
        {
            if (ItemsSource == null || ItemsSource.Count == 0)
            {
                return;
            }

            if (FocusedIndex > ItemsSource.Count - 1)
            {
                FocusedIndex = ItemsSource.Count - 1;
            }

            if (FocusedIndex < 0)
            {
                FocusedIndex = 0;
            }

            object selectedItem = ItemsSource[FocusedIndex];

            if (selectedItem == null)
            {
                return;
            }

            var listBoxItem = ItemsCtrl.ItemContainerGenerator.ContainerFromIndex(FocusedIndex) as ListBoxItem;

            if (!onlyFocus && (listBoxItem?.IsEnabled ?? true))
            {
                SetItem(selectedItem);
            }

            listBoxItem?.Focus();
        }

        /// <summary>
        /// Like FocusSelectedItem but without focusing: syncs FocusedIndex with the list's
        /// SelectedIndex and scrolls that row into view.
        /// </summary>
        protected void ScrollToSelectedItem()
        {
            if (SelectedItem == null)
            {
                return;
            }

            FocusedIndex = ItemsCtrl.SelectedIndex;

            if (FocusedIndex >= 0)
            {
                if (ItemsCtrl?.Items[FocusedIndex] != null)
                {
                    ItemsCtrl.ScrollIntoView(ItemsCtrl.Items[FocusedIndex]);
                }
            }
        }

        /// <summary>
        /// Called only from the add button, shown only when AddNewCommand is set, or from branches
        /// that test AddNewCommand. A generic command type whose single type argument is
        /// AutoComplete receives the control itself. Any other command receives Search, or an empty
        /// string when something is selected.
        /// </summary>
        protected virtual void ExecuteAddNew()
        {
            ClosePopup();

            if (AddNewCommand.GetType().GenericTypeArguments.Length == 1 &&
                AddNewCommand.GetType().GenericTypeArguments[0] == typeof(AutoComplete))
            {
                AddNewCommand?.Execute(this);
                return;
            }

            AddNewCommand?.Execute(SelectedItem == null ? Search : string.Empty);
        }

        /// <summary>
        /// Starts a new result set: Skip is reset to 0 even when no command is set. The
        /// multiplicator is cut from the text and stored in Multiplicator, and the command runs
        /// with the cut text. A wrong command type throws, which SearchWithTimer swallows.
        /// </summary>
        protected async Task ExecuteSearch(string search)
        {
            Skip = 0;

            if (SearchCommand == null)
            {
                return;
            }

            var command = SearchCommand as AsyncDelegateCommand<SearchFilterModel>;

            if (command == null)
            {
                throw new Exception("Command must be async AsyncDelegateCommand");
            }

            var cutSearch = ItemSearchMultiplicatorHelper.CutMultiplicator(search, SupportMultiplicator);
            Multiplicator = ItemSearchMultiplicatorHelper.GetMultiplicator(search, SupportMultiplicator);

            await command.ExecuteAsync(GetSearchModel(cutSearch));
        }

        /// <summary>
        /// Handles Enter key in exact-match mode. First checks whether an item is selected in the open dropdown
        /// or a matching item has already been loaded. If not found locally, executes the search to load matching items.
        /// If still not found after search and ResolveExactMatchCommand is set, the command is asked for an exact
        /// match and reports it through MatchedItem. If nothing is found, triggers the add-new flow.
        /// </summary>
        private async Task HandleExactMatchEnter()
        {
            // A highlighted row in the open list is committed before any text matching is
            // attempted.
            if (IsDropDownOpen && ItemsCtrl?.SelectedItem != null)
            {
                CommitMatch(ItemsCtrl.SelectedItem);
                return;
            }

            if (string.IsNullOrWhiteSpace(Search))
            {
                return;
            }

            // Looks only in already loaded items first. A search runs only when that fails.
            var itemSearch = SearchInSourceByComparer(TbxSearch.Text);

            if (itemSearch == null)
            {
                await ExecuteSearch(Search);
                await Task.Delay(_timerInterval);
                itemSearch = SearchInSourceByComparer(TbxSearch.Text);
            }

            // still not found — try exact match resolution if a command is provided
            if (itemSearch == null && ItemsSource is { Count: > 0 } && ResolveExactMatchCommand is AsyncDelegateCommand<ResolveExactMatchModel> resolveCommand)
            {
                // The resolve command receives the text with its multiplicator cut and a snapshot
                // list of the currently loaded items.
                var request = new ResolveExactMatchModel
                {
                    Search = ItemSearchMultiplicatorHelper.CutMultiplicator(TbxSearch.Text, SupportMultiplicator),
                    Items = ItemsSource.Cast<object>().ToList()
                };

                await resolveCommand.ExecuteAsync(request);
                itemSearch = request.MatchedItem;
            }

            if (itemSearch != null)
            {
                CommitMatch(itemSearch);
            }
            else
            {
                await TriggerAddNew();
            }
        }

        /// <summary>
        /// Shared commit sequence for exact-match mode, matching the Enter commit in
        /// TbxSearch_KeyUp: SetItem under SuppressEvent, optional list clear, close, then move
        /// focus on or return to the text box.
        /// </summary>
        private void CommitMatch(object item)
        {
            var prevSuppress = SuppressEvent;
            SuppressEvent = true;
            SetItem(item);

            if (ClearSearchAfterSelect && ItemsSource != null)
            {
                ItemsSource.Clear();
            }

            if (PopupCtrl?.IsOpen ?? false)
            {
                ClosePopup();
            }

            if (!LeaveFocusAfterSelect)
            {
                FocusElementOnClose(Key.Enter);
                SuppressEvent = prevSuppress;
            }
            else
            {
                SelectedItem = null;
                FocusTextBox();
            }
        }

        /// <summary>
        /// The dialog command takes precedence over the Yes/No prompt. When neither command is set,
        /// unmatched text is left as typed.
        /// </summary>
        private async Task TriggerAddNew()
        {
            if (AddNewDialogCommand != null)
            {
                ClosePopup();
                AddNewDialogCommand.Execute(SelectedItem == null ? Search : string.Empty);
                await Task.Delay(150);
                TbxSearch?.Focus();
            }
            else if (AddNewCommand != null)
            {
                TbxSearch.Focusable = false;
                var message = string.Format(
                    !string.IsNullOrEmpty(AddNewMessage) ? AddNewMessage : Dictionary.m_controlAddNewMessage,
                    TbxSearch.Text);
                ClosePopup();

                bool result = MessageBox.Show(message, "SquidERP", MessageBoxButton.YesNo) == MessageBoxResult.Yes;

                TbxSearch.Focusable = true;
                if (result)
                {
                    ExecuteAddNew();
                }
                else if (ClearAndFocusAfterDiscardAddNew)
                {
                    Search = string.Empty;
                    FocusTextBox();
                }
            }
        }

        /// <summary>
        /// Acts only while the drop-down is open and no typing-triggered open is in progress.
        /// _forceOpenAll makes later pages follow the same unfiltered or criteria-based first page.
        /// </summary>
        protected async Task ForceSearchOnOpen()
        {
            if (IsDropDownOpen && !SuppressPopupSearch)
            {
                _forceOpenAll = true;
                await ExecuteSearch(SearchByCriteriaOnOpen ? Search : null);
            }
        }

        /// <summary>
        /// Parameterless async void overload used by RaiseLoadMoreCommand, paging with the current
        /// Search.
        /// </summary>
        protected async void LoadMore()
        {
            await LoadMore(Search);
        }

        /// <summary>
        /// Skip is advanced before the request so it asks for the next page, and it is rolled back
        /// when the command reports nothing loaded. For example, Skip 50 with Take 50 requests Skip
        /// 100, and a false result restores 50. The flag stays down 100 ms longer to space out
        /// repeated bottom-of-list triggers.
        /// </summary>
        protected async Task<bool> LoadMore(string search)
        {
            if (SearchCommand == null)
            {
                return true;
            }

            var command = SearchCommand as AsyncDelegateCommand<SearchFilterModel>;
            if (command == null)
            {
                throw new Exception("Command must be async AsyncDelegateCommand");
            }

            if (!_canLoadMore)
            {
                return true;
            }

            _canLoadMore = false;
            Skip += Take;

            search = !_forceOpenAll ? search : null;

            var loaded = await command.ExecuteAsync(GetSearchModel(search));

            if (!loaded)
            {
                Skip -= Take;
            }

            await Task.Delay(100);
            _canLoadMore = true;
            return true;
        }

        /// <summary>
        /// The add block is visible when AddNewCommand is set and IsAddNewCommandDisabled is false.
        /// It runs at initialization, when popup content is built, and when either command property
        /// changes.
        /// </summary>
        private void ShowAddBlock()
        {
            if (AddButtonBlock != null)
            {
                AddButtonBlock.Visibility = AddNewCommand != null &&
                                            !IsAddNewCommandDisabled
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Returns the first loaded item whose ISearchComparable.Compare accepts the text after its
        /// multiplicator is cut. The loop stops with null at the first item that does not implement
        /// ISearchComparable. Assumes ItemsSource is not null.
        /// </summary>
        private object SearchInSourceByComparer(string search)
        {
            if (string.IsNullOrEmpty(search))
            {
                return null;
            }

            search = ItemSearchMultiplicatorHelper.CutMultiplicator(search, SupportMultiplicator);

            foreach (var item in ItemsSource)
            {
                var searchComparable = item as ISearchComparable;

                if (searchComparable == null)
                {
                    return null;
                }

                if (searchComparable.Compare(search))
                {
                    return item;
                }
            }

            return null;
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Resolution order: the ToolTipMemberPath property when the item's type name is flagged,
        /// then the DisplayMemberPath property, then ToString. Properties are read by reflection on
        /// the runtime type, and a missing property or empty value falls through. For example, with
        /// "Code" preferred and empty, DisplayMemberPath is used.
        /// </summary>
        protected string GetName(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            var itemType = item.GetType();

            var preferTooltipOverName = false;
            PreferTooltipOverName?.TryGetValue(itemType.Name, out preferTooltipOverName);

            var name = string.Empty;

            if (preferTooltipOverName && !string.IsNullOrEmpty(ToolTipMemberPath))
            {
                name = itemType.GetProperty(ToolTipMemberPath)?.GetValue(item)?.ToString();
            }

            if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(DisplayMemberPath))
            {
                name = itemType.GetProperty(DisplayMemberPath)?.GetValue(item)?.ToString();
            }

            if (string.IsNullOrEmpty(name))
            {
                return item.ToString();
            }

            return name;
        }

        /// <summary>
        /// Returns the index of the entry matching the selection or Search, or -1. With
        /// includeSelected, it tries reference lookup, then equal Id (or Hash) values read through
        /// the selected item's property, which is applied to every entry. Unless ignoreSearch is
        /// set, it then matches Search case-insensitively against display names, ToString and
        /// IMultiSearchComparable.
        /// </summary>
        protected int SearchСoincidentalItem(bool includeSelected = false, bool ignoreSearch = false)
        {
            if (includeSelected && SelectedItem != null)
            {
                var index = ItemsSource.IndexOf(SelectedItem);
                if (index >= 0)
                {
                    return index;
                }

                var idProperty = UseHash ? SelectedItem.GetType().GetProperty("Hash") : SelectedItem.GetType().GetProperty("Id");

                if (idProperty != null)
                {
                    var selectedValue = idProperty.GetValue(SelectedItem);

                    for (var i = 0; i < ItemsSource.Count; i++)
                    {
                        var itemSource = ItemsSource[i];
                        var itemSourceValue = idProperty.GetValue(itemSource);

                        if (itemSourceValue != null && itemSourceValue.Equals(selectedValue))
                        {
                            return i;
                        }
                    }
                }
            }

            if (!ignoreSearch && !string.IsNullOrEmpty(Search))
            {
                if (ItemsSource?.Count >= 1)
                {
                    PropertyInfo lockProperty = null;

                    if (!string.IsNullOrEmpty(LockIfTrue))
                    {
                        // The lock property is taken from the first item's type and read from
                        // every item, so all items are assumed to share it. Its value is cast to
                        // bool.
                        lockProperty = ItemsSource[0]?.GetType().GetProperty(LockIfTrue);
                    }

                    for (var i = 0; i < ItemsSource.Count; i++)
                    {
                        var item = ItemsSource[i];
                        var name = GetName(item);
                        var itemName = item?.ToString();

                        if (!string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(itemName))
                        {
                            // Display-name match: for example, Search "bolt" matches an item named
                            // "Bolt" unless that item's LockIfTrue property is true.
                            if (!string.IsNullOrEmpty(name) && name.Equals(Search, StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (string.IsNullOrEmpty(LockIfTrue) || !(lockProperty != null && (bool)lockProperty.GetValue(item)))
                                {
                                    return i;
                                }
                            }
                            else if (!string.IsNullOrEmpty(itemName) && itemName.Equals(Search, StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (string.IsNullOrEmpty(LockIfTrue))
                                {
                                    return i;
                                }
                            }
                            else
                            {
                                if (item is IMultiSearchComparable multiSearchComparable && multiSearchComparable.Compare(new[] { Search }) &&
                                    string.IsNullOrEmpty(LockIfTrue))
                                {
                                    return i;
                                }
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Caret position at the end of the text, or 0 without a text box.
        /// </summary>
        protected int RightCarretIndex()
        {
            return TbxSearch?.Text.Length ?? 0;
        }

        /// <summary>
        /// Captures Skip at call time, so callers set Skip before building the model.
        /// </summary>
        protected SearchFilterModel GetSearchModel(string search)
        {
            var searchFilterModel = new SearchFilterModel
            {
                Search = search,
                Skip = Skip,
                Take = Take,
                CurrentId = AdditionalId
            };

            return searchFilterModel;
        }

        /// <summary>
        /// Sizes are recalculated only while the drop-down is open.
        /// </summary>
        protected void RecalculateSize()
        {
            if (!IsDropDownOpen)
            {
                return;
            }

            ReacalculateHeight();
            RecalculateWidth();
        }

        /// <summary>
        /// Picks a height from the result count as a fraction of the truncated MaxHeight. With
        /// MaxHeight 600: 11–14 items give 480, 15 or more give 390, 6–10 give 300, fewer than 5
        /// give 240. A count of exactly 5, or a null list, leaves Height as it is.
        /// </summary>
        protected virtual void ReacalculateHeight()
        {
            if (PopupCtrl == null)
            {
                return;
            }

            if (ItemsSource?.Count < 15)
            {
                if (ItemsSource?.Count > 10)
                {
                    PopupCtrl.Height = (int)PopupCtrl.MaxHeight * 0.8;
                    return;
                }
            }

            if (ItemsSource?.Count > 10)
            {
                PopupCtrl.Height = (int)PopupCtrl.MaxHeight * 0.65;
                return;
            }

            if (ItemsSource?.Count > 5)
            {
                PopupCtrl.Height = (int)PopupCtrl.MaxHeight * 0.5;
                return;
            }

            if (ItemsSource?.Count < 5)
            {
                PopupCtrl.Height = (int)PopupCtrl.MaxHeight * 0.4;
            }
        }

        /// <summary>
        /// With MaxWidth 800, Half gives 400, ThreeQuarters 600 and any other mode 800. MaxWidth is
        /// truncated to an integer before scaling.
        /// </summary>
        protected virtual void RecalculateWidth()
        {
            if (PopupCtrl == null)
            {
                return;
            }

            switch (WidthMode)
            {
                case AutoCompleteWidthMode.Half:
                    PopupCtrl.Width = (int)PopupCtrl.MaxWidth * 0.5;
                    break;
                case AutoCompleteWidthMode.ThreeQuarters:
                    PopupCtrl.Width = (int)PopupCtrl.MaxWidth * 0.75;
                    break;
                default:
                    PopupCtrl.Width = (int)PopupCtrl.MaxWidth;
                    break;
            }
        }

        /// <summary>
        /// Waits 100 ms before resolving FocusOutControlName. A named child of an enclosing
        /// DataGridRow wins. Otherwise a GridControl column with that Name is used, or, outside any
        /// grid, a named child of an enclosing BaseChildControl.
        /// </summary>
        protected virtual async void FindElementForFocus()
        {
            await Task.Delay(100);
            if (string.IsNullOrEmpty(FocusOutControlName))
            {
                return;
            }

            var parentDxDataRow = this.FindParent<DataGridRow>();
            if (parentDxDataRow != null)
            {
                ElementForFocus = parentDxDataRow.FindChild(FocusOutControlName);
                if (ElementForFocus != null)
                {
                    return;
                }
            }

            var parentDxDataGrid = this.FindParent<GridControl>();
            if (parentDxDataGrid != null)
            {
                ElementForFocus = parentDxDataGrid.Columns
                    .FirstOrDefault(x => x.Name == FocusOutControlName);
            }
            else
            {
                var parentBaseChildControl = this.FindParent<BaseChildControl>();
                if (parentBaseChildControl != null)
                {
                    ElementForFocus = parentBaseChildControl.FindChild(FocusOutControlName);
                }
            }
        }

        /// <summary>
        /// For any key but Tab, when a target or command exists, waits 1000 ms the first time and
        /// 100 ms after, also waits for the popup's Closed event if it is still open, then runs
        /// FocusOut. Tab and the no-target case fall to MoveFocus unless SkipDoubleFocusMove is
        /// set.
        /// </summary>
        protected async void FocusElementOnClose(Key? key = null)
        {
            if (key != Key.Tab)
            {
                if (ElementForFocus != null || FocusOutCommand != null)
                {
                    await Task.Delay(_firstTimeFocusOutJump ? 1000 : 100);
                    _firstTimeFocusOutJump = false;

                    if (PopupCtrl?.IsOpen ?? false)
                    {
                        await WaitPopupClosed();
                    }

                    FocusOut();
                    return;
                }
            }

            if (!SkipDoubleFocusMove)
            {
                await MoveFocus();
            }
        }

        /// <summary>
        /// A grid column target becomes the grid's current column with its editor opened and text
        /// selected. A FrameworkElement target gets logical and keyboard focus and is marked as a
        /// focus scope, a change that stays on that element. Otherwise FocusOutCommand runs.
        /// </summary>
        private void FocusOut()
        {
            if (ElementForFocus is GridColumn column)
            {
                var parentDevGrid = this.FindParent<GridControl>();
                if (parentDevGrid != null)
                {
                    parentDevGrid.CurrentColumn = column;
                    parentDevGrid.View.ShowEditor();
                    parentDevGrid.View.ActiveEditor?.SelectAll();
                }                
            }
            else if (ElementForFocus is FrameworkElement frameworkElement)
            {
                frameworkElement.Focus();
                Keyboard.Focus(frameworkElement);
                FocusManager.SetIsFocusScope(frameworkElement, true);
                if (frameworkElement is TextBox textBox)
                {
                    // Hooked once per focus-out. The handler unsubscribes itself on the first text
                    // change.
                    textBox.TextChanged += TextBoxOnTextChanged;
                }
            }
            else
            {
                FocusOutCommand?.Execute(null);
            }

            SetClearButtonVisibility();
        }

        /// <summary>
        /// On the focused text box's first text change, selects all its text when it reads exactly
        /// "1" (decimal.One in invariant culture), so the next keystroke replaces it.
        /// IgnoreFocusOutControlText turns that off.
        /// </summary>
        private void TextBoxOnTextChanged(object sender1, TextChangedEventArgs textChangedEventArgs)
        {
            if (sender1 is TextBox textBox)
            {
                textBox.TextChanged -= TextBoxOnTextChanged;

                if (!IgnoreFocusOutControlText)
                {
                    if (textBox.Text.Equals((decimal.One).ToString(CultureInfo.InvariantCulture)))
                    {
                        textBox.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// The debounced search swallows all exceptions, including the one ExecuteSearch throws for
        /// a wrong command type.
        /// </summary>
        private void SearchWithTimer()
        {
            _debouncer.Debounce(_timerInterval, async () =>
            {
                try
                {
                    await ExecuteSearch(Search);
                }
                catch (Exception)
                {
                    /*ignore*/
                }
            });
        }

        /// <summary>
        /// Completes at the popup's next Closed event and then unsubscribes. Its caller awaits it
        /// only after seeing the popup still open.
        /// </summary>
        private async Task WaitPopupClosed()
        {
            var tcs = new TaskCompletionSource<bool>();

            EventHandler handler = (_, _) => { tcs.TrySetResult(true); };

            PopupCtrl.Closed += handler;

            await tcs.Task;

            PopupCtrl.Closed -= handler;
        }

        /// <summary>
        /// async void static callback. Opening builds the popup content, then either
        /// ForceSearchOnOpen runs (acting only when open) or LoadMore appends the next page, which
        /// also happens on close. The popup is then resized and the clear button refreshed.
        /// </summary>
        private static async void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AutoComplete;

            if (control != null && (bool)e.NewValue)
            {
                control.EnsurePopupContentInitialized();
            }

            if (control?.ForceReloadAfterClick ?? false)
            {
                await control.ForceSearchOnOpen();
            }
            else if (control != null)
            {
                await control.LoadMore(control.Search);
            }

            control?.RecalculateSize();
            control?.SetClearButtonVisibility();
        }

        /// <summary>
        /// Fires only when the ItemsSource reference is replaced. It resizes the popup, then
        /// re-links the selected item into the new list.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AutoComplete;

            if (d is AutoComplete autoComplete)
            {
                autoComplete.RecalculateSize();
            }

            if (control == null)
            {
                return;
            }

            control.OnItemsSourceChanged(e.NewValue as IList);
        }

        /// <summary>
        /// Guarded by SuppressEvent so changes made inside SetItem do not recurse. External changes
        /// go through SetItem and raise SelectionChanged while the flag is held.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AutoComplete;

            if (control == null)
            {
                return;
            }

            if (control.SuppressEvent)
            {
                return;
            }

            control.SuppressEvent = true;
            control.SetItem(e.NewValue);
            control.OnSelectionChanged();
            control.SuppressEvent = false;
        }

        /// <summary>
        /// Refreshes the add block's visibility when the add command is set or cleared.
        /// </summary>
        private static void OnAddNewCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AutoComplete;

            if (control == null)
            {
                return;
            }

            control.ShowAddBlock();
        }

        /// <summary>
        /// Also refreshes the add block, although its visibility depends only on AddNewCommand and
        /// IsAddNewCommandDisabled.
        /// </summary>
        private static void OnAddNewDialogCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AutoComplete;

            if (control == null)
            {
                return;
            }

            control.ShowAddBlock();
        }
    }
}
