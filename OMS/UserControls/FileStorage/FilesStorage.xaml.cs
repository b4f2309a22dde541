/*
 * Lets users drop files onto DropFileArea and attaches each one through the IAttachFile view-model
 * in the DataContext. The drag-over handler accepts every drag, and the drop handler passes the
 * files to the view-model one at a time.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Utils.DragAndDrop;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;


namespace OMS.UserControls.FileStorage;

/// <summary>
/// Interaction logic for FileStorageControl.xaml
/// </summary>
public partial class FileStorageControl : BaseChildControl
{
    private DragFilesManager _dragFilesManager;

    public FileStorageControl()
    {
        InitializeComponent();
        Init();
    }

    private void Init()
    {
        _dragFilesManager = new DragFilesManager();
        DropFileArea.Drop += DropFileArea_Drop;
        DropFileArea.PreviewDragOver += DropFileArea_PreviewDragOver;
    }

    private void DropFileArea_PreviewDragOver(object sender, DragEventArgs e)
    {
        e.Handled = true;
        // Marking the event handled with these effects lets the area accept any drag; GetFiles
        // decides on drop whether files are present.
        e.Effects = DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move;
    }

    private async void DropFileArea_Drop(object sender, DragEventArgs e)
    {

        var files = _dragFilesManager.GetFiles(e);
        // A drop that yields no files attaches nothing.
        if (files is null)
            return;
        var vm = GetModel();
        // Without an IAttachFile data context the drop raises an exception rather than quietly
        // discarding the files.
        if (vm is null)
            throw new System.NullReferenceException(nameof(vm));
        foreach (var item in files)
        {
            // Each attach is awaited before the next starts, so files are added in the order
            // GetFiles returns them.
            await vm.AttachFile(item);
        }
    }

    private IAttachFile GetModel()
    {
        return DataContext as IAttachFile;
    }
}
