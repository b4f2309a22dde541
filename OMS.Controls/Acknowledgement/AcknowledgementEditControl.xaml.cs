#region

using System;
using System.Windows;

using OMS.Utils.DragAndDrop;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;

#endregion

namespace OMS.Controls.Acknowledgement;

/// <summary>
///     Interaction logic for AcknowledgementEditControl.xaml
/// </summary>
public partial class AcknowledgementEditControl : BaseChildControl
{
	#region methods

	private DragFilesManager _dragFilesManager;

	public AcknowledgementEditControl()
	{
		InitializeComponent();
		Initialize();
	}

	/// <summary>
	/// Sets up drop handling for the border. Unlike the attach-files control, there is no read-only
	/// check here.
	/// </summary>
	private void Initialize()
	{
		_dragFilesManager = new DragFilesManager();

		DropFileArea.Drop += DropFileArea_Drop;
		DropFileArea.PreviewDragOver += DropFileArea_PreviewDragOver;
	}

	private void DropFileArea_PreviewDragOver(object sender, DragEventArgs e)
	{
		e.Handled = true;
		e.Effects = DragDropEffects.Copy | DragDropEffects.Move;
	}

	/// <summary>
	///     Handles the Drop event of the DropFileArea control.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">The <see cref="DragEventArgs" /> instance containing the event data.</param>
	private void DropFileArea_Drop(object sender, DragEventArgs e)
	{
		var files = _dragFilesManager.GetFiles(e);
		if (files == null)
		{
			return;
		}

		var vm = GetModel();

		// Dropping files without an IAttachFile data context throws rather than silently losing
		// the files.
		if (vm is null) throw new NullReferenceException(nameof(vm));

		// Each attach call is fire-and-forget and is not awaited.
		foreach (var file in files)
		{
				_ = vm.AttachFile(file);
		}
	}

	private IAttachFile? GetModel()
	{
		return DataContext as IAttachFile;
	}

	#endregion
}
