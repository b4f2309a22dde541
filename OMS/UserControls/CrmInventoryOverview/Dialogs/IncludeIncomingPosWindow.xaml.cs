/*
 * Fits the hosting window to the screen work area when loaded, then grows or shrinks it as a
 * quick-view column opens or closes. IsQuickViewOpen follows the data context's property of the
 * same name, and each change, like OnLoaded, runs ApplyQuickViewLayout. The _isExpanded and
 * _appliedQuickViewWidth fields let closing give back exactly the width that opening added.
 * Unloading notifies the view model if one is found.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    public partial class IncludeIncomingPosWindow : BaseDialogContent<object>
    {
        /// <summary>
        /// Star width for the open column, so it takes a proportional share of the grid's space.
        /// </summary>
        private static readonly GridLength QuickViewOpenWidth = new GridLength(1.4, GridUnitType.Star);
        private static readonly GridLength QuickViewClosedWidth = new GridLength(0);
        private const double CompactWidth = 760;
        private const double CompactMinWidth = 620;
        private const double QuickViewWidth = 900;
        private const double PreferredHeight = 940;
        private const double MinDialogHeight = 560;
        private const double ScreenMargin = 60;

        /// <summary>
        /// True while the quick view is applied; it stops the same open or close from being applied
        /// twice.
        /// </summary>
        private bool _isExpanded;
        private double _appliedQuickViewWidth;
        private readonly DialogWorkArea _workArea = new DialogWorkArea();

        public IncludeIncomingPosWindow()
        {
            InitializeComponent();
            // Binds to the data context's IsQuickViewOpen, so view-model changes reach
            // OnIsQuickViewOpenChanged.
            SetBinding(IsQuickViewOpenProperty, nameof(IsQuickViewOpen));
        }

        public static readonly DependencyProperty IsQuickViewOpenProperty =
            DependencyProperty.Register(
                nameof(IsQuickViewOpen),
                typeof(bool),
                typeof(IncludeIncomingPosWindow),
                new PropertyMetadata(false, OnIsQuickViewOpenChanged));

        public bool IsQuickViewOpen
        {
            get => (bool)GetValue(IsQuickViewOpenProperty);
            set => SetValue(IsQuickViewOpenProperty, value);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window == null)
            {
                return;
            }

            var workArea = _workArea.For(window);
            // Each size is capped at the work area less the margin, e.g. a 1920x1080 area at
            // origin gives width 760, height 940, left 580 and top 70.
            var width = System.Math.Min(CompactWidth, workArea.Width - ScreenMargin);
            var height = System.Math.Min(PreferredHeight, workArea.Height - ScreenMargin);

            window.SizeToContent = SizeToContent.Manual;
            window.ResizeMode = ResizeMode.CanResize;
            window.MinWidth = System.Math.Min(CompactMinWidth, workArea.Width - ScreenMargin);
            window.MinHeight = System.Math.Min(MinDialogHeight, workArea.Height - ScreenMargin);
            window.Width = width;
            window.Height = height;
            window.Left = workArea.Left + ((workArea.Width - width) / 2);
            window.Top = workArea.Top + ((workArea.Height - height) / 2);
            // NaN clears any fixed size on the root so it stretches with the window.
            DialogRoot.Width = double.NaN;
            DialogRoot.Height = double.NaN;
            // A quick view opened before load found no window and did nothing, so the current
            // state is applied here.
            ApplyQuickViewLayout(IsQuickViewOpen);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            GetViewModel<IncludeIncomingPosDialogViewModel>()?.NotifyDialogClosed();
        }

        private static void OnIsQuickViewOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IncludeIncomingPosWindow)d).ApplyQuickViewLayout((bool)e.NewValue);
        }

        private void ApplyQuickViewLayout(bool isOpen)
        {
            var window = Window.GetWindow(this);
            if (window == null)
            {
                return;
            }

            if (isOpen)
            {
                if (_isExpanded)
                {
                    return;
                }

                _isExpanded = true;
                var workArea = _workArea.For(window);
                // Extra width is limited to what fits beside the window: a 1920 area and width 760
                // give 1920-60-760=1100, capped to 900.
                var maximumExpandableWidth = System.Math.Max(0, workArea.Width - ScreenMargin - window.Width);
                _appliedQuickViewWidth = System.Math.Min(QuickViewWidth, maximumExpandableWidth);
                QuickViewColumn.Width = QuickViewOpenWidth;

                // With no room left, the column still opens and shares the current width, and the
                // window is not resized.
                if (_appliedQuickViewWidth <= 0)
                {
                    return;
                }

                window.Width += _appliedQuickViewWidth;
                var right = window.Left + window.Width;
                var workAreaRight = workArea.Left + workArea.Width;
                // Keeps the right edge 30 units inside the area: continuing the example, right is
                // 580+1660=2240 and overflow is 2240-1890=350, so Left becomes 230.
                var overflow = right - (workAreaRight - 30);
                if (overflow > 0)
                {
                    window.Left = System.Math.Max(workArea.Left, window.Left - overflow);
                }

                return;
            }

            if (!_isExpanded)
            {
                return;
            }

            _isExpanded = false;
            QuickViewColumn.Width = QuickViewClosedWidth;
            if (_appliedQuickViewWidth > 0)
            {
                // Takes back only the width that opening added, never going below MinWidth.
                window.Width = System.Math.Max(window.MinWidth, window.Width - _appliedQuickViewWidth);
            }

            _appliedQuickViewWidth = 0;
        }
    }
}
