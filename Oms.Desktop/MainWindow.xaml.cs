/*
 * Code-behind for the main window; clicking a row's image button opens a modal preview only when
 * that row's image file exists on disk.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Oms.Desktop;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }

    private void ProductImageClick(object sender, RoutedEventArgs e)
    {
        if (sender is Button { DataContext: ProductRow product } && File.Exists(product.ImagePath))
        {
            new ProductImagePreviewWindow(product.ImagePath, product.Sku) { Owner = this }.ShowDialog();
        }
    }
}
