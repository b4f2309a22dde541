/*
 * Renders one dashboard block using a default style keyed to its type, whose template supplies a
 * settings popup, a button that opens it and a loading panel. It keeps the block's Selected flag
 * in step with the nearest ListBox above it in the visual tree, which is found and subscribed to
 * when the template is applied and on Loaded, and released on Unloaded. Selection flows both ways.
 * When the ListBox selects this block's DataContext, Selected becomes true. When Selected turns
 * true, SelectedCommand runs and DataContext is written back as the ListBox's selected item.
 * Params and SelectedDateRangeType changes rewrite the block's titles from AttributeHelper display
 * names, and picking a date range closes the popup.
 */
using DevExpress.Xpf.Grid;
using OMS.Models.Shared.Dashboard;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Helpers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using OMS.View.Core.Controls;

namespace OMS.Controls.Dashboard
{
	public class DashboardBlockControl : UserControl
	{
		/// <summary>
		/// Nearest ancestor ListBox or null; kept after Unloaded so AttachToParentListBox can
		/// unsubscribe from it before searching again.
		/// </summary>
		private ListBox _parentListBox;
		private Popup _settingsPopup;
		private Button _showSettingsButton;
		public static readonly DependencyProperty SeparatorBrushProperty =
			DependencyProperty.Register("SeparatorBrush", typeof(SolidColorBrush), typeof(DashboardBlockControl), new PropertyMetadata(null));

		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(DashboardBlockControl), new PropertyMetadata(null));

		public static readonly DependencyProperty RevenueAdditionalTitleProperty =
			DependencyProperty.Register("RevenueAdditionalTitle", typeof(string), typeof(DashboardBlockControl), new PropertyMetadata(null));

		public static readonly DependencyProperty SelectedProperty =
			DependencyProperty.Register("Selected", typeof(bool), typeof(DashboardBlockControl),
				new PropertyMetadata(false, OnSelectedChanged));

		public static readonly DependencyProperty SelectableProperty =
			DependencyProperty.Register("Selectable", typeof(bool), typeof(DashboardBlockControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty GroupNameProperty =
			DependencyProperty.Register("GroupName", typeof(string), typeof(DashboardBlockControl), new PropertyMetadata(null));

		public static readonly DependencyProperty ParamsProperty =
			DependencyProperty.Register("Params", typeof(DashboardBlockParamsModel), typeof(DashboardBlockControl), new PropertyMetadata(null, OnParamsChanged));

		public static readonly DependencyProperty SelectedCommandProperty =
			DependencyProperty.Register("SelectedCommand", typeof(ICommand), typeof(DashboardBlockControl), new PropertyMetadata(null));

		/// <summary>
		/// Defaults to Hidden; nothing in this class changes it.
		/// </summary>
		public static readonly DependencyProperty SettingsVisibilityProperty =
			DependencyProperty.Register("SettingsVisibility", typeof(Visibility), typeof(DashboardBlockControl), new PropertyMetadata(Visibility.Hidden));

		public static readonly DependencyProperty SelectedDateRangeTypeProperty =
			DependencyProperty.Register("SelectedDateRangeType", typeof(DashboardDateRangeType?), typeof(DashboardBlockControl), new PropertyMetadata(null, OnSelectedDateRangeTypeChanged));

		/// <summary>
		/// Registered without metadata, so its default is null.
		/// </summary>
		public static readonly DependencyProperty DateRangeTypesProperty =
			DependencyProperty.Register("DateRangeTypes", typeof(IList<DashboardDateRangeType>), typeof(DashboardBlockControl));

		public static readonly DependencyProperty IsDataLoadingProperty =
			DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(DashboardBlockControl), new PropertyMetadata(false, IsDataLoadingPropertyChanged));

		/// <summary>
		/// Makes WPF look up this control's style by its own type, so the template and the named
		/// parts read in OnApplyTemplate come from that style.
		/// </summary>
		static DashboardBlockControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof(DashboardBlockControl),
				new FrameworkPropertyMetadata(typeof(DashboardBlockControl)));
		}

		public SolidColorBrush SeparatorBrush
		{
			get => (SolidColorBrush)GetValue(SeparatorBrushProperty);
			set => SetValue(SeparatorBrushProperty, value);
		}

		public string Title
		{
			get => (string)GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		public string RevenueAdditionalTitle
		{
			get => (string)GetValue(RevenueAdditionalTitleProperty);
			set => SetValue(RevenueAdditionalTitleProperty, value);
		}

		public bool Selected
		{
			get => (bool)GetValue(SelectedProperty);
			set => SetValue(SelectedProperty, value);
		}

		public bool Selectable
		{
			get => (bool)GetValue(SelectableProperty);
			set => SetValue(SelectableProperty, value);
		}

		public string GroupName
		{
			get => (string)GetValue(GroupNameProperty);
			set => SetValue(GroupNameProperty, value);
		}

		public DashboardBlockParamsModel Params
		{
			get => (DashboardBlockParamsModel)GetValue(ParamsProperty);
			set => SetValue(ParamsProperty, value);
		}

		public ICommand SelectedCommand
		{
			get => (ICommand)GetValue(SelectedCommandProperty);
			set => SetValue(SelectedCommandProperty, value);
		}

		public Visibility SettingsVisibility
		{
			get => (Visibility)GetValue(SettingsVisibilityProperty);
			set => SetValue(SettingsVisibilityProperty, value);
		}

		public bool IsDataLoading
		{
			get => (bool)GetValue(IsDataLoadingProperty);
			set => SetValue(IsDataLoadingProperty, value);
		}

		public DashboardDateRangeType? SelectedDateRangeType
		{
			get => (DashboardDateRangeType?)GetValue(SelectedDateRangeTypeProperty);
			set => SetValue(SelectedDateRangeTypeProperty, value);
		}

		public IList<DashboardDateRangeType> DateRangeTypes
		{
			get => (IList<DashboardDateRangeType>)GetValue(DateRangeTypesProperty);
			set => SetValue(DateRangeTypesProperty, value);
		}

		/// <summary>
		/// Runs each time a template is applied, so parts are re-read and the click handler goes
		/// onto the new button. A part missing from the template leaves its field null, and the
		/// behavior tied to it does nothing.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Attaching here as well as on Loaded picks up an existing ListBox selection as soon
			// as the template is applied; the unsubscribe inside AttachToParentListBox keeps the
			// second call from doubling the handler.
			AttachToParentListBox();

			_settingsPopup = GetTemplateChild("SettingsPopup") as Popup;
			_showSettingsButton = GetTemplateChild("ShowSettingsButton") as Button;

			if (_showSettingsButton != null)
			{
				_showSettingsButton.Click += OnShowSettingsButtonClick;
			}

			_loadingPanel = GetTemplateChild("LoadingPanel") as LoadingPanel;
			// Starts from the current IsDataLoading value, because the change callback may have
			// fired before the template part existed.
			SetLoadingState(IsDataLoading);
		}

		public DashboardBlockControl()
		{
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			AttachToParentListBox();
		}

		/// <summary>
		/// Unsubscribing first matters because this runs from both OnApplyTemplate and OnLoaded;
		/// without it, finding the same ListBox twice would run each SelectionChanged handler
		/// twice. With no ListBox ancestor the field becomes null and no selection syncing happens.
		/// </summary>
		private void AttachToParentListBox()
		{
			if (_parentListBox != null)
			{
				_parentListBox.SelectionChanged -= OnParentListBoxSelectionChanged;
			}
			_parentListBox = FindParent<ListBox>(this);
			if (_parentListBox != null)
			{
				_parentListBox.SelectionChanged += OnParentListBoxSelectionChanged;
				CheckParentSelection(); // Проверяем сразу, чтобы подсветить, если текущий блок уже выбран
			}
		}

		/// <summary>
		/// The field is left set, so the next Loaded can unsubscribe cleanly and re-find the
		/// ancestor, which may be a different ListBox.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			if (_parentListBox != null)
			{
				_parentListBox.SelectionChanged -= OnParentListBoxSelectionChanged;
			}
		}

		/// <summary>
		/// Opens the popup only when it is closed; UpdateInfoBySelection closes it when a date
		/// range is chosen.
		/// </summary>
		private void OnShowSettingsButtonClick(object sender, RoutedEventArgs e)
		{
			if (_settingsPopup != null && !_settingsPopup.IsOpen)
			{
				_settingsPopup.IsOpen = true;
			}
		}

		private void OnParentListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			CheckParentSelection(); // Проверяем выбор каждый раз, когда ListBox меняет выбранный элемент
		}

		/// <summary>
		/// Compares by reference, since SelectedItem and DataContext are both typed as object. It
		/// only ever sets Selected to true, never back to false. Both callers reach it only with
		/// _parentListBox non-null.
		/// </summary>
		private void CheckParentSelection()
		{
			if (_parentListBox.SelectedItem == DataContext)
			{
				Selected = true; // Устанавливаем выделение, если текущий элемент выбран в ListBox
			}
		}

		/// <summary>
		/// Only TotalRevenueCost blocks get their Title replaced, by the display name for the
		/// params' DateType; other block types, or a null Params, leave Title as it was.
		/// </summary>
		private static void OnParamsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is DashboardBlockControl control && e.NewValue is DashboardBlockParamsModel paramsModel)
			{
				if (paramsModel.BlockType == DashboardBlockType.TotalRevenueCost)
					control.Title = AttributeHelper.GetDisplayName<DashboardDateType>(paramsModel.DateType);
			}
		}

		/// <summary>
		/// Acts only on a change to true. The loop it starts ends after one round: the ListBox
		/// selection is set, SelectionChanged calls CheckParentSelection, which sets Selected to
		/// true again, and since that is no change the callback does not fire a second time.
		/// </summary>
		private static void OnSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is DashboardBlockControl control && (bool)e.NewValue)
			{
				control.TrySendSelectionToParent(); // Отправляем команду, если элемент выбран
			}
		}

		/// <summary>
		/// The command runs with DataContext before the ListBox selection moves, so it executes
		/// ahead of any SelectionChanged handlers reacting to the new item.
		/// </summary>
		private void TrySendSelectionToParent()
		{
			SelectedCommand?.Execute(DataContext); // Вызываем команду с DataContext

			if (_parentListBox != null)
			{
				_parentListBox.SelectedItem = DataContext; // Устанавливаем выбор в ListBox
			}
		}

		/// <summary>
		/// Walks visual parents upward recursively and returns the closest ancestor of type T,
		/// never the child itself, or null once the root is passed. For a block inside a
		/// ListBoxItem inside a ListBox, the ListBoxItem is skipped because it is not a ListBox,
		/// and the ListBox is returned.
		/// </summary>
		public static T FindParent<T>(DependencyObject child) where T : DependencyObject
		{
			DependencyObject parentObject = VisualTreeHelper.GetParent(child);

			if (parentObject == null) return null;

			if (parentObject is T parent)
				return parent;

			return FindParent<T>(parentObject);
		}

		/// <summary>
		/// The template's LoadingPanel part; null until OnApplyTemplate finds one.
		/// </summary>
		private LoadingPanel _loadingPanel;

		/// <summary>
		/// Does nothing while there is no panel.
		/// </summary>
		private void SetLoadingState(bool isLoading)
		{
			if (_loadingPanel != null)
			{
				_loadingPanel.IsLoading = isLoading;
			}
		}

		/// <summary>
		/// A cleared property arrives here as null, which clears RevenueAdditionalTitle.
		/// </summary>
		private static void OnSelectedDateRangeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is DashboardBlockControl control)
			{
				control.UpdateInfoBySelection(e.NewValue as DashboardDateRangeType?);
			}
		}

		private static void IsDataLoadingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is DashboardBlockControl control)
			{
				control.SetLoadingState((bool)e.NewValue);
			}
		}

		/// <summary>
		/// Sets RevenueAdditionalTitle to the range's display name, or null when no range is
		/// selected, then closes the settings popup if it is open. This runs for any change of
		/// SelectedDateRangeType, including ones made from code or bindings, not only choices made
		/// in the popup.
		/// </summary>
		private void UpdateInfoBySelection(DashboardDateRangeType? newValue)
		{
			RevenueAdditionalTitle = newValue.HasValue
				? CreateAdditionalTitle(newValue.Value)
				: null;

			if (_settingsPopup == null) return;
			if (_settingsPopup.IsOpen)
				_settingsPopup.IsOpen = false;
		}

		/// <summary>
		/// Returns whatever display name AttributeHelper gives for the range value.
		/// </summary>
		private string CreateAdditionalTitle(DashboardDateRangeType dateRangeType) => AttributeHelper.GetDisplayName<DashboardDateRangeType>(dateRangeType);
	}
}
