/*
 * Code-behind for the folders user control; it only loads its XAML component tree and adds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Utils.DragAndDrop;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;


namespace OMS.UserControls.FileStorage;

/// <summary>
/// Interaction logic for FoldersControl.xaml
/// </summary>
public partial class FoldersControl : UserControl
{
    public FoldersControl()
    {
        InitializeComponent();
    }
}
