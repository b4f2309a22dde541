/*
 * Code-behind holding only a constructor, which calls InitializeComponent so the control's visual
 * content is built from its XAML markup.
 */
using OMS.Domain.Models;
using OMS.View.Core;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.PurchaseOrder.ContentControls
{
    /// <summary>
    /// Interaction logic for RequestsContentControl.xaml
    /// </summary>
    public partial class RequestsContentControl : UserControl
    {
        public RequestsContentControl()
        {
            InitializeComponent();
        }
    }
}
