/*
 * Code-behind for a window that only loads its XAML layout and adds no behavior beyond the base
 * window.
 */
using OMS.View.Core.Windows.Base;
using NLog;
using OMS.Core;
using OMS.Database;
using OMS.Helpers;
using OMS.Utils;
using Microsoft.Scripting;
using OMS.Controls;

namespace OMS.Windows
{
    /// <summary>
    /// Interaction logic for DownloadNewVersionWindow.xaml
    /// </summary>
    public partial class DownloadNewVersionWindow : BaseWindow
    {
        public DownloadNewVersionWindow()
        {
            InitializeComponent();
        }
    }
}
