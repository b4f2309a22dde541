/*
 * Signs a user in from a key typed into the password box or read from a barcode in the video feed.
 * Once the window loads, a 250 ms dispatcher timer takes a snapshot from the player on each tick.
 * The frame is re-encoded as PNG into a System.Drawing bitmap for ZXing, and when a code is found,
 * its text goes to the view model's SignInAsync. The timer runs until the window unloads.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels;
using ZXing;
using ZXing.Windows.Compatibility;

namespace OMS.Windows;

public partial class QuickLoginWindow
{
    private System.Windows.Threading.DispatcherTimer _timer;

    public QuickLoginWindow()
    {
        InitializeComponent();
        Loaded += QuickLoginWindow_Loaded;
        Unloaded += QuickLoginWindow_Unloaded;
        // A scanner that types the key into the password box starts sign-in through the command.
        System.ComponentModel.DependencyPropertyDescriptor.FromProperty(BindablePasswordBox.PasswordProperty, typeof(BindablePasswordBox))
            .AddValueChanged(TbxPasswordbox, (_, _) => InitializationExecutedCommand.Execute(TbxPasswordbox.Password));
    }

    private void QuickLoginWindow_Loaded(object sender, RoutedEventArgs e)
    {
        TbxPasswordbox.Focus();
        _timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
        _timer.Tick += _timer_Tick;
        _timer.Start();
    }

    private void _timer_Tick(object sender, EventArgs e)
    {
        // The task is not awaited. The decoding itself runs synchronously on the dispatcher during
        // the tick, up to the sign-in call.
        DecodeBarcode().Forget();
    }

    private void QuickLoginWindow_Unloaded(object sender, RoutedEventArgs e)
    {
        _timer?.Stop();
        _timer = null;
    }

    private async Task DecodeBarcode()
    {
        var reader = new BarcodeReader();
        var snapshot = (System.Windows.Media.Imaging.BitmapSource)VideoPlayer.TakeSnapshot();

        // ZXing's compatibility reader takes a System.Drawing bitmap, so the WPF frame is
        // converted through an in-memory PNG.
        System.Windows.Media.Imaging.BitmapEncoder encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
        encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(snapshot));
        System.Drawing.Bitmap bitmap;
        using (var ms = new System.IO.MemoryStream())
        {
            encoder.Save(ms);
            bitmap = new System.Drawing.Bitmap(ms);
        }

        var result = reader.Decode(bitmap);
        bitmap.Dispose();
        if (result != null)
        {
            await ShowResult(result);
        }
    }

    private async Task ShowResult(Result result)
    {
        // If the data context is not this view model, the decoded text is dropped.
        if (DataContext is QuickLoginViewModel viewModel)
        {
            await viewModel.SignInAsync(result?.Text);
        }
    }
}
