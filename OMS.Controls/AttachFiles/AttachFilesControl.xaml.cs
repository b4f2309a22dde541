/*
 * Takes files dragged onto DropFileArea and passes each one to the data context's AttachFile
 * method, unless the data context is an AttachFilesListViewModel marked read-only. The constructor
 * wires the drag handlers after InitializeComponent, so DropFileArea already exists when they are
 * added. In read-only mode the drag-over handler shows no drop effect and the drop handler returns
 * early, using the same check.
 */
#region

using System;
using System.Windows;

#endregion

namespace OMS.Controls.AttachFiles;

public partial class AttachFilesControl
{
	#region methods

	private OMS.Utils.DragAndDrop.DragFilesManager _dragFilesManager;

    public AttachFilesControl()
	{
		InitializeComponent();
			Initialize();
	}

	private void Initialize()
	{
			_dragFilesManager = new OMS.Utils.DragAndDrop.DragFilesManager();

			DropFileArea.Drop += DropFileArea_Drop;
			DropFileArea.PreviewDragOver += DropFileArea_PreviewDragOver;
	}

	private void DropFileArea_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
	{
		e.Handled = true;
			// Setting Handled lets this handler choose the drag cursor; None is shown while the
			// list is read-only.
			e.Effects = IsReadOnlyDrawer() ? DragDropEffects.None : (DragDropEffects.Copy | DragDropEffects.Move);
	}

	/// <summary>
	///     Handles the Drop event of the DropFileArea control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="System.Windows.DragEventArgs" /> instance containing the event data.</param>
	private void DropFileArea_Drop(object sender, System.Windows.DragEventArgs e)
	{
		if (IsReadOnlyDrawer()) return;

		var files = _dragFilesManager.GetFiles(e);
		if (files == null)
		{
			return;
		}

		var vm = GetModel();

		if (vm is null) throw new NullReferenceException(nameof(vm));

		// Only the list view model has tabs, so the switch to AllFiles applies only to it and
		// other IAttachFile contexts skip this step.
		if (vm is OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel avm)
		{
			avm.SelectedTab = OMS.Shared.Common.Enums.Storage.AttachFilesTabType.AllFiles;
		}

		foreach (var file in files)
		{
				// AttachFile's result is discarded, so the drop handler neither waits for nor
				// observes each attach.
				_ = vm.AttachFile(file);
		}
	}

	private OMS.ViewModels.Core.AttachFiles.IAttachFile? GetModel()
	{
		return DataContext as OMS.ViewModels.Core.AttachFiles.IAttachFile;
	}

	private bool IsReadOnlyDrawer() =>
			DataContext is OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel avm && avm.IsReadOnly;
	#endregion
}
