/*
 * Shows a live camera feed in a window and returns the chosen frame as a PNG stream. The player
 * starts when the control loads, its device is set to the smallest resolution when the player
 * loads, and closing the window stops it. The first button or Enter stores a snapshot in Result as
 * a CloseParameter, while the other button or Escape leaves Result null.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using OMS.View.Core.Models;
using OMS.View.Core.Windows.Base;
using Size = System.Drawing.Size;

namespace OMS.UserControls;

/// <summary>
/// Interaction logic for CameraViewControl.xaml
/// </summary>
public partial class CameraViewControl : BaseWindow
{
    public CameraViewControl()
    {
        InitializeComponent();
        DataContext = this;
        // Hooking Closing stops the player on every exit, including the confirm and Escape paths,
        // which call Close without calling StopCamera.
        Closing += MainWindow_Closing;
    }

    private void CameraViewControl_OnLoaded(object sender, RoutedEventArgs e)
    {
        VideoPlayer.Start();
    }

    void MainWindow_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        StopCamera();
    }

    void StopCamera()
    {
        VideoPlayer.Stop();
    }

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        SaveResult();
        Close();
    }

    private void SaveResult()
    {
        var savedImage = VideoPlayer.TakeSnapshot();
        var bitmapSource = (System.Windows.Media.Imaging.BitmapSource)savedImage;
        System.Windows.Media.Imaging.PngBitmapEncoder encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
        encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmapSource));
        // The stream stays open with its position at the end after Save, so whoever reads Result
        // must seek to 0 before reading.
        var stream = new System.IO.MemoryStream();
        encoder.Save(stream);

        Result = new CloseParameter { Result = stream };
    }

    private void ButtonBase1_OnClick(object sender, RoutedEventArgs e)
    {
        Result = null;
        StopCamera();
        Close();
    }

    private void UIElement_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            SaveResult();
            Close();
        }
        else if (e.Key == Key.Escape)
        {
            Result = null;
            Close();
        }
    }

    private void VideoPlayer_OnLoaded(object sender, RoutedEventArgs e)
    {
        if (VideoPlayer.Device != null)
        {
            // Ordering by width times height takes the smallest mode, e.g. 640x480 (307200) comes
            // before 1280x720 (921600).
            var resolution = VideoPlayer.Device!.GetAvailableResolutions().OrderBy(x => x.Height * x.Width)
                .FirstOrDefault();
            VideoPlayer.Device.Resolution = resolution;
        }
    }
}
