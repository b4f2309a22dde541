using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.Tag;
/// <:description>
/// Interaction logic for TagListWindow.xaml
/// </:description>
public partial class TagListWindow : BaseChildControl
{
    /// <summary>
    /// Despite its name, this derives from BaseChildControl; InitializeComponent builds its markup.
    /// </summary>
    public TagListWindow()
    {
        InitializeComponent();
    }
}
