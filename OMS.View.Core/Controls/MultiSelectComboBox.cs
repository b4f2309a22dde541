/*
 * Wraps each item of a bound list in a Node, shows the nodes as check boxes in a templated
 * ComboBox, and keeps node selection, the bound SelectedItems list and a divider-joined
 * SelectedText in step. Changes to ItemsSource, its contents or the template rebuild the nodes and
 * then rerun the same chain: DisplayInControl, SelectNodes, SetTextInternal,
 * HighlightGroupHeaders. That order matters, because DisplayInControl clears every node and its
 * selection, and the later steps restore them from SelectedItems. Check box clicks go the other
 * way: node flags are written back into a new SelectedItems list, which is built through
 * reflection on the binding. The node list is shown grouped, filtered by SearchQuery, or plain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MoreLinq.Extensions;
using OMS.View.Core.Extensions;
using MireDex.Client.Commands;

namespace OMS.View.Core.Controls
{
    /// <summary>
    /// The template must contain a ComboBox named PATH_ComboBox whose visual tree holds a Popup
    /// with a ScrollViewer inside it; a TextBox named TbxSearch is optional.
    /// </summary>
    public class MultiSelectComboBox : Control
    {
        /// <summary>
        /// Default value of AddButtonText.
        /// </summary>
        private const string AddText = "Add";

        /// <summary>
        /// Used three ways: as the label of the synthetic select-all node, as the check box content
        /// that CheckBoxClick treats as select-all, and as the SelectedText shown when that node is
        /// selected.
        /// </summary>
        private const string AllText = "All";

        /// <summary>
        /// Node wrappers shown in the drop-down, rebuilt from ItemsSource by DisplayInControl; it
        /// may also hold nodes for selected items that are missing from ItemsSource, added by
        /// SelectNodes.
        /// </summary>
        private readonly ObservableCollection<Node> _nodeList;

        /// <summary>
        /// Set only when PropertyGroupDescription is non-blank and the ComboBox exists;
        /// CheckBoxClick and HighlightGroupHeaders skip all group logic while it is null.
        /// </summary>
        private ListCollectionView _listCollectionView;

        private Popup _popup;

        private ComboBox _comboBox;

        private TextBox _tbxSearch;

        private ScrollViewer _scrollViewer;

        /// <summary>
        /// While true, OnSelectionCollectionChanged skips SelectNodes; it is set and cleared within
        /// SetSelectedItemsInternal.
        /// </summary>
        private bool _suppressSelectionChanged;

        /// <summary>
        /// Each change hooks the new list's CollectionChanged when the list supports it, and
        /// rebuilds the nodes.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty
            = DependencyProperty.Register("ItemsSource", typeof(IList), typeof(MultiSelectComboBox),
                                          new PropertyMetadata(default(IList), OnItemsSourceChanged));

        /// <summary>
        /// Two-way by default so that SetSelectedItemsInternal, which assigns a new list, pushes
        /// the selection back to the bound source.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty
            = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(MultiSelectComboBox),
                                          new FrameworkPropertyMetadata(default(IList))
                                          {
                                              BindsTwoWayByDefault = true,
                                              PropertyChangedCallback = OnSelectedItemsChanged
                                          });

        /// <summary>
        /// Holds the joined display names; SetTextInternal overwrites it, and in editable mode it
        /// also reads back text the user typed.
        /// </summary>
        public static readonly DependencyProperty SelectedTextProperty
            = DependencyProperty.Register("SelectedText", typeof(string), typeof(MultiSelectComboBox),
                                          new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty DefaultTextProperty
            = DependencyProperty.Register("DefaultText", typeof(string), typeof(MultiSelectComboBox),
                                          new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty AddNewCommandProperty
            = DependencyProperty.Register("AddNewCommand",
                                          typeof(ICommand), typeof(MultiSelectComboBox), new PropertyMetadata(null));

        public static readonly DependencyProperty InputBorderBrushProperty
            = DependencyProperty.Register("InputBorderBrush", typeof (SolidColorBrush),
                                          typeof (MultiSelectComboBox), new PropertyMetadata(default(SolidColorBrush)));

        public static readonly DependencyProperty IsShowAllTextProperty
            = DependencyProperty.Register("IsShowAllText", typeof (bool),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(false));

        public static readonly DependencyProperty PropertyGroupDescriptionProperty
            = DependencyProperty.Register("PropertyGroupDescription", typeof(string),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty DisplayNameProperty
            = DependencyProperty.Register("DisplayName", typeof(string),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty ItemTemplateProperty
            = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(default(DataTemplate)));

        public static readonly DependencyProperty AddButtonTextProperty
            = DependencyProperty.Register("AddButtonText", typeof(string),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(AddText));

        public static readonly DependencyProperty HideAddButtonProperty
            = DependencyProperty.Register("HideAddButton", typeof(bool),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(false));

        public static readonly DependencyProperty IsEditableProperty
            = DependencyProperty.Register("IsEditable", typeof(bool),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(false));

        public static readonly DependencyProperty AddCommandProperty
            = DependencyProperty.Register("AddCommand", typeof(ICommand),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(default(ICommand)));

        /// <summary>
        /// Separator placed after each display name; SetTextInternal trims with Divider[0], so it
        /// must not be empty.
        /// </summary>
        public static readonly DependencyProperty DividerProperty
            = DependencyProperty.Register("Divider", typeof(string),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(";"));

        public static readonly DependencyProperty OpenCommandProperty
            = DependencyProperty.Register("OpenCommand", typeof(ICommand),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(null));

        public static readonly DependencyProperty IdentifierPathProperty
            = DependencyProperty.Register("IdentifierPath", typeof(string),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(default(string)));

        /// <summary>
        /// Each change refreshes ItemsView so FilterNodeList runs again.
        /// </summary>
        public static readonly DependencyProperty SearchQueryProperty
            = DependencyProperty.Register("SearchQuery", typeof(string),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(default(string), OnSearchQueryChanged));

        public static readonly DependencyProperty SearchEnabledProperty
            = DependencyProperty.Register("SearchEnabled", typeof(bool),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(false));

        public static readonly DependencyProperty HideEnvelopeProperty
            = DependencyProperty.Register("HideEnvelope", typeof(bool),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(false));

        public static readonly DependencyProperty IsSmsProperty
            = DependencyProperty.Register("IsSms", typeof(bool),
                                          typeof(MultiSelectComboBox), new PropertyMetadata(false));

        static MultiSelectComboBox()
        {
            // Makes the control look up a style keyed by its own type, which is where the required
            // template parts come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultiSelectComboBox),
                                                     new FrameworkPropertyMetadata(typeof(MultiSelectComboBox)));
        }

        public MultiSelectComboBox()
        {
            // ItemsView is the default view over this same collection, so its filter applies
            // whenever the ComboBox is given ItemsView rather than the raw list or a grouped view.
            _nodeList = new ObservableCollection<Node>();
            ItemsView = CollectionViewSource.GetDefaultView(_nodeList);
            ItemsView.Filter = FilterNodeList;

            // The default AddCommand writes the selection back even when IsEditable is true,
            // because it calls the internal method rather than SetSelectedItems.
            AddCommand = new DelegateCommand(SetSelectedItemsInternal);
        }

        /// <summary>
        /// Filtered view of the node list, used as the ComboBox source only when search is enabled
        /// and grouping is off.
        /// </summary>
        public ICollectionView ItemsView { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _comboBox = (ComboBox) GetTemplateChild("PATH_ComboBox");

            // The popup and its scroll viewer exist only once the ComboBox has loaded, so they are
            // looked up in that event rather than here.
            _comboBox.Loaded += OnComboBoxLoaded;

            // Property callbacks that ran before the template was applied built the nodes but
            // could not set the ComboBox source; this reruns the whole chain now that _comboBox
            // exists.
            DisplayInControl();
            SelectNodes();
            SetTextInternal();
            HighlightGroupHeaders();
        }

        private void OnComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed first so that the popup and scroll viewer handlers are attached only
            // once, even if the ComboBox loads again.
            _comboBox.Loaded -= OnComboBoxLoaded;

            // May stay null when the template has no search box; ComboBoxOnDropDownOpened then
            // does nothing.
            _tbxSearch = _comboBox.FindVisualChildren<TextBox>()
                                  .FirstOrDefault(x => x.Name == "TbxSearch");

            IEnumerable<Popup> childPopup = _comboBox.FindVisualChildren<Popup>();

            _comboBox.DropDownOpened += ComboBoxOnDropDownOpened;

            // First() throws if the ComboBox template has no Popup; the same applies to the
            // ScrollViewer below.
            _popup = childPopup.First();
            _popup.Opened += OnPopupOpened;

            // The scroll viewer is looked up inside the popup's content, because that content is
            // not reached through the ComboBox's own visual tree.
            IEnumerable<ScrollViewer> childScrollViewers = _popup.Child.FindVisualChildren<ScrollViewer>();

            _scrollViewer = childScrollViewers.First();
            _scrollViewer.RequestBringIntoView += OnScrollViewerRequestBringIntoView;
        }

        public bool SearchEnabled
        {
            get => (bool) GetValue(SearchEnabledProperty);
            set => SetValue(SearchEnabledProperty, value);
        }

        public bool HideEnvelope
        {
            get => (bool) GetValue(HideEnvelopeProperty);
            set => SetValue(HideEnvelopeProperty, value);
        }

        public bool IsSms
        {
            get => (bool) GetValue(IsSmsProperty);
            set => SetValue(IsSmsProperty, value);
        }

        public string SearchQuery
        {
            get => (string) GetValue(SearchQueryProperty);
            set => SetValue(SearchQueryProperty, value);
        }

        public string IdentifierPath
        {
            get => (string) GetValue(IdentifierPathProperty);
            set => SetValue(IdentifierPathProperty, value);
        }

        public ICommand OpenCommand
        {
            get => (ICommand) GetValue(OpenCommandProperty);
            set => SetValue(OpenCommandProperty, value);
        }

        public string Divider
        {
            get => (string) GetValue(DividerProperty);
            set => SetValue(DividerProperty, value);
        }

        public ICommand AddCommand
        {
            get => (ICommand) GetValue(AddCommandProperty);
            set => SetValue(AddCommandProperty, value);
        }

        public bool IsEditable
        {
            get => (bool) GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public string AddButtonText
        {
            get => (string) GetValue(AddButtonTextProperty);
            set => SetValue(AddButtonTextProperty, value);
        }

        public bool HideAddButton
        {
            get => (bool) GetValue(HideAddButtonProperty);
            set => SetValue(HideAddButtonProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate) GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public string PropertyGroupDescription
        {
            get => (string) GetValue(PropertyGroupDescriptionProperty);
            set => SetValue(PropertyGroupDescriptionProperty, value);
        }

        public string DisplayName
        {
            get => (string) GetValue(DisplayNameProperty);
            set => SetValue(DisplayNameProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList) GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public IList ItemsSource
        {
            get => (IList) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string SelectedText
        {
            get => (string) GetValue(SelectedTextProperty);
            set => SetValue(SelectedTextProperty, value);
        }

        public string DefaultText
        {
            get => (string) GetValue(DefaultTextProperty);
            set => SetValue(DefaultTextProperty, value);
        }

        public ICommand AddNewCommand
        {
            get => (ICommand) GetValue(AddNewCommandProperty);
            set => SetValue(AddNewCommandProperty, value);
        }

        public SolidColorBrush InputBorderBrush
        {
            get => (SolidColorBrush) GetValue(InputBorderBrushProperty);
            set => SetValue(InputBorderBrushProperty, value);
        }

        public bool IsShowAllText
        {
            get => (bool) GetValue(IsShowAllTextProperty);
            set => SetValue(IsShowAllTextProperty, value);
        }

        /// <summary>
        /// Uses the weak-event CollectionChangedEventManager, so the source collection does not
        /// keep this control alive through the handler.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selection = (MultiSelectComboBox) d;

            if (e.NewValue is INotifyCollectionChanged incc)
            {
                CollectionChangedEventManager.AddHandler(incc, selection.OnCollectionChanged);
            }

            selection.DisplayInControl();
            selection.SelectNodes();
            selection.SetTextInternal();
            selection.HighlightGroupHeaders();
        }

        /// <summary>
        /// Any add, remove or reset in ItemsSource rebuilds every node, and then reapplies
        /// SelectedItems to the new nodes.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            DisplayInControl();
            SelectNodes();
            SetTextInternal();
            HighlightGroupHeaders();
        }
        
        /// <summary>
        /// The text and group headers are refreshed even while node syncing is suppressed.
        /// </summary>
        private void OnSelectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (!_suppressSelectionChanged)
            {
                SelectNodes();
            }

            SetTextInternal();
            HighlightGroupHeaders();
        }

        private static void OnSearchQueryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MultiSelectComboBox multiSelector)
            {
                // Refresh reruns FilterNodeList over every node; this has a visible effect only
                // when the ComboBox is bound to ItemsView.
                multiSelector.ItemsView.Refresh();
            }
        }

        /// <summary>
        /// Called from outside the class with the check box that was clicked, after its IsChecked
        /// has already changed. An "All" box sets or clears every node; a group header box sets or
        /// clears the nodes of its group and then returns early; any other box just triggers the
        /// write-back.
        /// </summary>
        public void CheckBoxClick(CheckBox clickedBox)
        {
            // The select-all box is recognised by its content string, so any check box whose
            // content reads "All" is handled as select-all.
            if (clickedBox.Content != null && clickedBox.Content.ToString() == AllText)
            {
                if (clickedBox.IsChecked != null && (bool) clickedBox.IsChecked)
                {
                    foreach (var note in _nodeList)
                    {
                        note.IsSelected = true;
                    }
                }
                else
                {
                    foreach (var note in _nodeList)
                    {
                        note.IsSelected = false;
                    }
                }
            }
            // Group headers are found by matching each check box's DataContext to the
            // CollectionViewGroup, so the popup must already be open and rendered for a match to
            // exist.
            if (_listCollectionView?.Groups != null)
            {
                foreach (var item in _listCollectionView.Groups)
                {
                    if (item is CollectionViewGroup itemGroup)
                    {
                        var items = itemGroup.Items.OfType<Node>().ToArray();
                        if (items.Any())
                        {
                            var allCheckboxes = _popup?.Child?.FindVisualChildren<CheckBox>().ToList();
                            var groupCheckBox = allCheckboxes?.FirstOrDefault(c => c.DataContext.Equals(itemGroup));

                            if (groupCheckBox != null && groupCheckBox.Equals(clickedBox))
                            {
                                // A null IsChecked, the indeterminate state, counts as unchecked
                                // for the whole group.
                                items.ForEach(x => x.IsSelected = clickedBox.IsChecked ?? false);
                                SetSelectedItems();
                                SetText();
                                // The early return skips HighlightGroupHeaders; the header that
                                // was clicked already shows the state just applied to its group.
                                return;
                            }
                        }
                    }
                }
            }
            // Plain item clicks land here: the node's IsSelected has presumably already been
            // updated through binding, so only the write-back, the text and the header states
            // remain.
            SetSelectedItems();
            SetText();
            HighlightGroupHeaders();
        }

        /// <summary>
        /// Ticks the select-all node only when every other node is selected. With the All node plus
        /// three items, _nodeList.Count is 4, so all three items must be selected, since 3 equals 4
        /// - 1. Nodes added by SelectNodes for unknown items also count toward the total.
        /// </summary>
        public void CheckAllSelection()
        {
            var selected = 0;
            foreach (var node in _nodeList)
            {
                if (node.IsSelected && !node.IsAll)
                {
                    selected++;
                }
            }

            if (IsShowAllText)
            {
                // When IsShowAllText is true but ItemsSource was empty, DisplayInControl added no
                // All node, so nothing is changed here.
                var all = _nodeList.FirstOrDefault(i => i.IsAll);

                if (all != null)
                {
                    all.IsSelected = selected == _nodeList.Count - 1;
                }
            }
        }

        /// <summary>
        /// Runs both when a binding supplies a new list and when SetSelectedItemsInternal assigns
        /// its new list. Each time, node flags are synced from that list and the select-all node is
        /// recomputed.
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selection = (MultiSelectComboBox) d;

            if (selection.SelectedItems != null)
            {
                // Each new list gets its own handler, so later adds and removes in the bound
                // collection update the node check boxes.
                if (selection.SelectedItems is INotifyCollectionChanged incc)
                {
                    CollectionChangedEventManager.AddHandler(incc, selection.OnSelectionCollectionChanged);
                }
            }

            selection.SelectNodes();
            selection.CheckAllSelection();
            selection.SetTextInternal();
            selection.HighlightGroupHeaders();
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            HighlightGroupHeaders();
            // OpenCommand runs after the headers are refreshed, each time the popup opens.
            OpenCommand?.Execute(null);
        }

        /// <summary>
        /// Sets IsChild on every grouped node, and sets a group's header check box to checked only
        /// when all of its nodes are selected; an empty group is skipped. This does nothing until
        /// the popup content has been rendered.
        /// </summary>
        private void HighlightGroupHeaders()
        {
            if (_listCollectionView?.Groups != null)
            {
                foreach (var item in _listCollectionView.Groups)
                {
                    if (item is CollectionViewGroup itemGroup)
                    {
                        var items = itemGroup.Items.OfType<Node>().ToArray();
                        if (items.Any())
                        {
                            //set child flag for all items
                            foreach (var node in items)
                            {
                                node.IsChild = true;
                            }

                            var allCheckboxes = _popup?.Child?.FindVisualChildren<CheckBox>().ToList();
                            var groupCheckBox = allCheckboxes?.FirstOrDefault(c => c.DataContext.Equals(itemGroup));

                            if (groupCheckBox != null)
                            {
                                //check if all items are checked
                                groupCheckBox.IsChecked = items.All(c =>
                                {
                                    return c.IsSelected;
                                });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the node flags match SelectedItems. First it appends a node for any selected item
        /// that no node matches by IsEquals; then it marks each node selected exactly when some
        /// selected item matches it.
        /// </summary>
        private void SelectNodes()
        {
            if (SelectedItems == null)
                return;

            foreach (var item in SelectedItems)
            {
                if (!_nodeList.Any(x => x.IsEquals(item)))
                {
                    _nodeList.Add(new Node(item, PropertyGroupDescription, DisplayName, IdentifierPath));
                }
            }

            using (var enumerator = _nodeList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var note = enumerator.Current;

                    var selected = SelectedItems.Cast<object>().Any(item => note.IsEquals(item));

                    // The select-all node never matches a real item, so once it is selected it is
                    // kept selected here; without this, every sync would clear it.
                    if (note.IsAll && note.IsSelected)
                    {
                        note.ChangeSelection(true);
                    }
                    else
                    {
                        note.ChangeSelection(selected);
                    }
                }
            }
        }

        /// <summary>
        /// In editable mode a check box click does not write back to SelectedItems; only AddCommand
        /// does.
        /// </summary>
        private void SetSelectedItems()
        {
            if (IsEditable)
                return;

            SetSelectedItemsInternal();
        }

        /// <summary>
        /// Builds a fresh list of the bound property's type from the selected nodes, leaving out
        /// the All node, and assigns it to SelectedItems. Without a binding on SelectedItems,
        /// nothing is written.
        /// </summary>
        public void SetSelectedItemsInternal()
        {
            if (SelectedItems is INotifyCollectionChanged)
            {
                _suppressSelectionChanged = true;
            }

            IList selectedItems = null;

            var expression = GetBindingExpression(SelectedItemsProperty);

            if (expression != null)
            {
                // DataItem is the binding's source object; the property path is resolved against
                // it.
                var itemsType = expression.DataItem.GetType();

                var propertyPath = expression.ParentBinding.Path.Path;

                PropertyInfo property = null;

                // A dotted path such as "Filter.Items" is walked one segment at a time from the
                // source object. property ends up as the PropertyInfo of the last segment that
                // resolved.
                if (propertyPath?.Contains('.') == true)
                {
                    var props = propertyPath.Split('.', StringSplitOptions.RemoveEmptyEntries);
                    object currentItem = expression.DataItem;

                    foreach (var prop in props)
                    {
                        if (currentItem == null) break;

                        var propInfo = currentItem.GetType().GetProperty(prop);
                        if (propInfo == null) break;

                        currentItem = propInfo.GetValue(currentItem);
                        property = propInfo;
                    }
                }
                else
                {
                    property = itemsType.GetProperty(propertyPath);
                }

                if (property != null)
                {
                    // A concrete list type is built as it is; a list interface (IList<T>) is
                    // built as a List<T>. A non-IList result leaves selectedItems null.
                    var listType = property.PropertyType.IsInterface && property.PropertyType.IsGenericType
                        ? typeof(List<>).MakeGenericType(property.PropertyType.GetGenericArguments())
                        : property.PropertyType;
                    // Activator needs a public parameterless constructor on the concrete type; a
                    // type that does not implement IList gives null here.
                    selectedItems = Activator.CreateInstance(listType) as IList;
                }
            }

            // The flag must be cleared on this early exit too, or later collection changes would
            // never resync the nodes.
            if (selectedItems == null)
            {
                _suppressSelectionChanged = false;
                return;
            }

            foreach (var note in _nodeList)
            {
                if (note.IsSelected && !note.IsAll)
                {
                    selectedItems.Add(note.Item);
                }
            }

            // Assigning a new list, rather than editing the old one, raises
            // OnSelectedItemsChanged, which resyncs the nodes and the text.
            SelectedItems = selectedItems;
            _suppressSelectionChanged = false;
        }

        /// <summary>
        /// Rebuilds _nodeList from scratch, so every selection flag is lost until SelectNodes runs.
        /// When IsShowAllText is true and ItemsSource is not empty, the All node comes first,
        /// followed by one node per item in source order.
        /// </summary>
        private void DisplayInControl()
        {
            _nodeList.Clear();

            if (ItemsSource != null)
            {
                if (ItemsSource.Count > 0 && IsShowAllText)
                {
                    var all = new Node(AllText, PropertyGroupDescription, DisplayName, IdentifierPath)
                    {
                        IsAll = true
                    };
                    _nodeList.Add(all);
                }

                foreach (var item in ItemsSource)
                {
                    var node = new Node(item, PropertyGroupDescription, DisplayName, IdentifierPath);
                    _nodeList.Add(node);
                }
            }

            if (_comboBox != null)
            {
                // Grouping takes precedence over search: the new ListCollectionView has no filter,
                // so SearchQuery has no effect on a grouped list.
                if (!string.IsNullOrWhiteSpace(PropertyGroupDescription))
                {
                    _listCollectionView = new ListCollectionView(_nodeList);

                    // Groups by the Node property named GroupDescription, not by the caller's
                    // property name; each Node receives PropertyGroupDescription in its
                    // constructor.
                    _listCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupDescription"));

                    // A new view is created on each rebuild, so group objects held from an earlier
                    // build no longer match the header check boxes.
                    _comboBox.ItemsSource = _listCollectionView;
                }
                else
                {
                    //search engine only supports one level for now, so ignore grouping in this case
                    if (SearchEnabled)
                    {
                        _comboBox.ItemsSource = ItemsView;
                    }
                    else
                    {
                        _comboBox.ItemsSource = _nodeList;
                    }
                }
            }
        }

        /// <summary>
        /// Editable mode leaves the typed text alone after check box clicks; only a property or
        /// collection change recomputes it.
        /// </summary>
        private void SetText()
        {
            if (IsEditable)
                return;

            SetTextInternal();
        }

        /// <summary>
        /// Builds SelectedText from the selected nodes. Non-editable example, with Divider ";" and
        /// A and B selected: "A; B; " is trimmed to "A; B;" and then to "A; B". If the All node is
        /// selected, the text is just "All". When the result is empty, DefaultText is used.
        /// </summary>
        private void SetTextInternal()
        {
            if (SelectedItems != null)
            {
                if (SelectedText == null)
                {
                    SelectedText = string.Empty;
                }

                var displayedText = new StringBuilder();

                // Editable mode keeps the user's typed text but removes the names of unselected
                // nodes. Example: with "foo; A; B" and A unselected, the pattern ";[; ]*A" removes
                // "; A", leaving "foo; B".
                if (IsEditable)
                {
                    _nodeList.Where(c => !c.IsSelected)
                             .ForEach(node =>
                             {
                                 // Dots and asterisks in the name are escaped so they match
                                 // literally; the name matches either at the start of the text,
                                 // followed by dividers or spaces, or after a ";" and optional
                                 // dividers or spaces.
                                 var pattern = $"(^{node.DisplayName?.Replace(".", "\\.").Replace("*", "\\*")}[{Divider} ]*|;[{Divider} ]*{node.DisplayName?.Replace(".", "\\.").Replace("*", "\\*")})";

                                 var replacedText = Regex.Replace(SelectedText, pattern, string.Empty);

                                 SelectedText = replacedText;
                             });

                    // The kept typed text gets one trailing divider and a space, so that selected
                    // names appended below follow it as new entries.
                    var text = SelectedText.TrimEnd()
                                           .TrimEnd(Divider[0]);

                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        var addedText = text + Divider + " ";
                        displayedText.Append(addedText);
                    }
                }

                foreach (var note in _nodeList)
                {
                    if (note.IsSelected && note.IsAll)
                    {
                        // Selecting All discards the names gathered so far, including kept typed
                        // text; editable mode leaves the text empty, and DefaultText is then
                        // applied.
                        displayedText = new StringBuilder();
                        if (IsEditable)
                            break;

                        displayedText.Append(AllText);
                        break;
                    }
                    if (note.IsSelected && !note.IsAll)
                    {
                        var item = note.DisplayName + Divider + " ";
                        if (!string.IsNullOrWhiteSpace(note.DisplayName))
                        {
                            // This check skips a name that already appears in the text, so a name
                            // kept from typed text is not added twice.
                            var formattedValue =
                                $"(^{note.DisplayName.Replace(".", "\\.").Replace("*", "\\*")};[{Divider} ]*|;[{Divider} ]*{note.DisplayName.Replace(".", "\\.").Replace("*", "\\*")})";
                            if (!Regex.IsMatch(displayedText.ToString(), formattedValue))
                            {
                                displayedText.Append(item);
                            }
                        }
                    }
                }
                // Trim removes the trailing space, and TrimEnd then removes the trailing divider
                // characters.
                SelectedText = displayedText.ToString().Trim()
                                            .TrimEnd(Divider[0]);
            }

            // Also runs when SelectedItems is null, so an unbound control still shows DefaultText.
            if (string.IsNullOrEmpty(SelectedText))
            {
                SelectedText = DefaultText;
            }
        }

        private void OnScrollViewerRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            //keep the scrollviewer when we select the nodes
            e.Handled = true;
        }

        /// <summary>
        /// Has no effect before the template is applied.
        /// </summary>
        public void Open()
        {
            if (_comboBox != null)
            {
                _comboBox.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// The code after the await resumes on the UI thread, so focusing the search box here is
        /// allowed.
        /// </summary>
        private async void ComboBoxOnDropDownOpened(object sender, EventArgs e)
        {
            if (_tbxSearch == null)
                return;
            //short delay before focusing the TextBox
            await Task.Delay(200);
            _tbxSearch.Focus();
            // Selecting the old query means the first keystroke replaces it.
            _tbxSearch.SelectAll();
        }

        /// <summary>
        /// Matches nodes whose DisplayName contains the query, ignoring case through
        /// ToUpperInvariant; for example, "ann" keeps "Joanna". When a query is set, nodes with a
        /// blank DisplayName are hidden.
        /// </summary>
        private bool FilterNodeList(object obj)
        {
            // Do not filter if search query is null or empty
            if (string.IsNullOrWhiteSpace(SearchQuery))
            {
                return true;
            }

            // filter with DisplayName 
            if (obj is Node node && !string.IsNullOrWhiteSpace(node.DisplayName))
            {
                if (node.DisplayName.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
