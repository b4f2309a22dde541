/*
 * WPF code-behind with no logic of its own; the constructor just builds the panel from its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.Schedule.Production.UserControls;

/// <summary>
/// Interaction logic for CreateProductionMarkeredRequestPanel.xaml
/// </summary>
public partial class CreateProductionMarkeredRequestPanel
{
    public CreateProductionMarkeredRequestPanel()
    {
        InitializeComponent();
    }
}
