/*
 * Defers loading its markup until about 500 ms after the control is loaded, leaving the control
 * empty until then.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using System;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;

namespace OMS.Controls.TransactionPanels
{
    /// <summary>
    /// Interaction logic for TransactionPanelControl.xaml
    /// </summary>
    public partial class TransactionPanelControl : UserControl
    {
        public TransactionPanelControl()
        {
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Started fire-and-forget through Forget. Loaded can be raised again when the control
            // is re-added to the tree, and each raise starts another delayed call.
            DelayedInitializeComponent().Forget();
        }

        protected async Task DelayedInitializeComponent()
        {
            await Task.Delay(500);
            this.InitializeComponent();
        }
    }
}
