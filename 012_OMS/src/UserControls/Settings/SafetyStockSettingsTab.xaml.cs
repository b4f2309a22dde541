using Microsoft.Win32;
using OMS.Core;
using OMS.Core.Models;
using OMS.Core.Models.Attributes;
using OMS.Core.ViewModels;
using OMS.Managers.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using static OMS.Utils.Utils;
using UtilsControl = OMS.View.Core.Utils.UtilsControl;

namespace OMS.UserControls.Settings;

public partial class SafetyStockSettingsTab : UserControl
{
    public SafetyStockSettingsTab()
    {
        this.InitializeComponent();
    }
}
