using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ImportMessage;

/// <summary>
/// Interaction logic for ImportMessageWindow.xaml
/// </summary>
public partial class ImportMessageWindow : BaseChildControl
{
    /// <summary>
    /// Hosts the import-message view defined in its XAML; all behavior lives in the bound
    /// view-model.
    /// </summary>
    public ImportMessageWindow()
    {
        InitializeComponent();
    }
}
