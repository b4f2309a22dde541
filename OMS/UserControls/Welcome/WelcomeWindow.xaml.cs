/*
 * Lets files be dragged onto the DropFileArea element declared in the markup. A drag over it is
 * accepted with move, copy and scroll effects, and a drop reads the file paths when the dragged
 * data holds files.
 */
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Welcome;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Welcome
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow
    {
        public WelcomeWindow()
        {
            InitializeComponent();
            // Has to follow InitializeComponent, because DropFileArea does not exist until the
            // markup has been loaded.
            Initialize();
        }

        private void Initialize()
        {
            DropFileArea.Drop += DropFileArea_Drop;
            DropFileArea.PreviewDragOver += DropFileArea_PreviewDragOver;
        }

        private void DropFileArea_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Handling the tunnelling event also marks the paired bubbling DragOver as handled, so
            // later handlers do not override the Effects set here.
            e.Handled = true;

            e.Effects = DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Scroll;
        }

        private void DropFileArea_Drop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;

            var filePaths = (string[])e.Data.GetData(DataFormats.FileDrop);
        }
    }
}
