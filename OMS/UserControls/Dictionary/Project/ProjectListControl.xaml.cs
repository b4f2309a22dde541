using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary.Project;

///<summary>
/// Represents a List of Projects
///</summary>
public partial class ProjectListControl
{
    /// <summary>
    /// Built from its XAML; this code-behind adds no logic beyond that.
    /// </summary>
    public ProjectListControl()
    {
        InitializeComponent();
    }
}
