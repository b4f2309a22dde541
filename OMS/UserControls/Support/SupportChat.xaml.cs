/*
 * Hosts a control named webView and frees it when the chat is disposed.
 */
using OMS.View.Core.UserControls.Base;
using System;

namespace OMS.UserControls.Support
{
    /// <summary>
    /// Interaction logic for SupportChat.xaml
    /// </summary>
    public partial class SupportChat : BaseChildControl, IDisposable
    {
        public SupportChat()
        {
            InitializeComponent();
        }

        public new void Dispose()
        {
            // Clearing the field afterwards makes a repeated Dispose call do nothing.
            webView?.Dispose();
            webView = null;
        }
    }
}
