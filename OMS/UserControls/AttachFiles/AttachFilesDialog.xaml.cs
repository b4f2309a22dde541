/*
 * Takes files dropped onto DropFileArea and hands each path to the AttachFileDialogViewModel found
 * in DataContext. The drag-over handler accepts the drag. The drop handler gets paths from a
 * DragFilesManager and calls AttachFile once per path.
 */
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using System;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.AttachFiles
{
    /// <summary>
    /// Interaction logic for AttachFilesDialog.xaml
    /// </summary>
    public partial class AttachFilesDialog : BaseChildControl
    {
        private Utils.DragAndDrop.DragFilesManager _dragFilesManager;

        public AttachFilesDialog()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitInternal subscribes to DropFileArea,
            // which the XAML creates.
            InitInternal();
        }

        void InitInternal()
        {
            _dragFilesManager = new Utils.DragAndDrop.DragFilesManager();

            DropFileArea.Drop += DropFileArea_Drop;
            DropFileArea.PreviewDragOver += DropFileArea_PreviewDragOver;
        }

        void DropFileArea_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Handling the preview event stops further routing, so no later DragOver handler
            // replaces the allowed effects set below.
            e.Handled = true;
            e.Effects = DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Scroll;
        }

        void DropFileArea_Drop(object sender, DragEventArgs e)
        {
            var file = _dragFilesManager.GetFiles(e);

            // When GetFiles yields null, the drop is ignored and the view model is never read.
            if (file == null)
            {
                return;
            }

            var vm = GetModel();

            // A missing DataContext, or one of another type, ends the drop with an exception.
            if (vm == null)
            {
                throw new NullReferenceException("vm");
            }

            // Paths are attached in the order returned; duplicates reach AttachFile once each.
            foreach (var path in file)
            {
                vm.AttachFile(path);
            }
        }

        /// <summary>
        /// The as-cast yields null instead of throwing when DataContext has another type.
        /// </summary>
        AttachFileDialogViewModel GetModel()
        {
            return DataContext as AttachFileDialogViewModel;
        }
    }
}
