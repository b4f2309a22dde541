/*
 * Caps the dialog root's height once the content has loaded, so the dialog fits within the work
 * area of the window that hosts it.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System;
using System.Linq;
using System.Windows.Controls;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for UpdatePricingConfirmationWindow.xaml
    /// </summary>
    public partial class UpdatePricingConfirmationWindow : BaseDialogContent<Object>
    {
        private const double ScreenMargin = 48;
        private const double MinDialogHeight = 320;
        private readonly DialogWorkArea _workArea = new DialogWorkArea();

        public UpdatePricingConfirmationWindow()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The cap is the work area height less 48, but never below 320: a 1040-high area gives
            // 992, and a 300-high area gives 320.
            DialogRoot.MaxHeight = System.Math.Max(
                MinDialogHeight,
                _workArea.For(Window.GetWindow(this)).Height - ScreenMargin);
        }
    }
}
