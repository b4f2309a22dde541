/*
 * Backs the main window's product list and edit form. Form fields are bound strings that raise
 * PropertyChanged. Each command runs its action through Guard, which turns any exception into the
 * Status text. Add and SaveImage copy the chosen image into a ProductImages folder beside the
 * database before calling ProductService, and delete that copy if the call fails. Successful
 * changes end with Refresh, which rebuilds Products and sets a count message, so each action sets
 * its own Status afterwards.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Oms.Application;

namespace Oms.Desktop;

public sealed class MainViewModel : INotifyPropertyChanged
{
    private readonly ProductService service;
    private readonly Oms.Infrastructure.OmsDatabase database;
    private string sku = "";
    private string productName = "";
    private string price = "";
    private string physicalOnHand = "0";
    private string imagePath = "";
    private string status = "";
    private ProductRow? selectedProduct;

    public ObservableCollection<ProductRow> Products { get; } = [];

    public string Sku
    {
        get => sku;
        set { sku = value; Changed(); }
    }

    public string ProductName
    {
        get => productName;
        set { productName = value; Changed(); }
    }

    public string Price
    {
        get => price;
        set { price = value; Changed(); }
    }

    public string PhysicalOnHand
    {
        get => physicalOnHand;
        set { physicalOnHand = value; Changed(); }
    }

    public string ImagePath
    {
        get => imagePath;
        set { imagePath = value; Changed(); }
    }

    public ProductRow? SelectedProduct
    {
        get => selectedProduct;
        set
        {
            selectedProduct = value;
            // A null selection leaves the form fields unchanged; a row fills the stock and image
            // fields from that row.
            if (value is not null)
            {
                PhysicalOnHand = value.PhysicalOnHand.ToString();
                ImagePath = value.ImagePath;
            }
            Changed();
        }
    }

    public string Status
    {
        get => status;
        private set
        {
            status = value;
            Changed();
        }
    }

    public string DatabasePath => database.Path;
    public ICommand AddCommand { get; }
    public ICommand RefreshCommand { get; }
    public ICommand BackupCommand { get; }
    public ICommand SaveStockCommand { get; }
    public ICommand BrowseImageCommand { get; }
    public ICommand SaveImageCommand { get; }

    public MainViewModel(ProductService service, Oms.Infrastructure.OmsDatabase database)
    {
        this.service = service;
        this.database = database;
        AddCommand = new ActionCommand(() => Guard(Add));
        RefreshCommand = new ActionCommand(() => Guard(Refresh));
        BackupCommand = new ActionCommand(() => Guard(Backup));
        SaveStockCommand = new ActionCommand(() => Guard(SaveStock));
        BrowseImageCommand = new ActionCommand(() => Guard(BrowseImage));
        SaveImageCommand = new ActionCommand(() => Guard(SaveImage));
        // Loads the list at construction; a failure here becomes the Status text.
        Guard(Refresh);
    }

    private void Guard(Action action)
    {
        try { action(); }
        catch (Exception ex) { Status = ex.Message; }
    }

    private void Add()
    {
        // Only digits and one decimal point are accepted: 125.50 parses, while -1, 1,250 or a
        // comma decimal are rejected.
        if (!decimal.TryParse(Price, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var parsedPrice))
        {
            throw new ArgumentException("Enter a price using digits and a decimal point, for example 125.50.");
        }
        // Parsing uses the current culture and allows a sign, so "-3" parses and is then rejected
        // by the range check.
        if (!int.TryParse(PhysicalOnHand, out var physicalOnHand) || physicalOnHand < 0)
        {
            throw new ArgumentException("Enter a whole, non-negative physical stock count.");
        }
        // The image is copied before the product is saved so the stored path is final; a failed
        // save deletes the copy and rethrows to Guard.
        var storedImage = string.IsNullOrWhiteSpace(ImagePath) ? "" : StoreImage(ImagePath, Sku);
        try
        {
            service.Add(Sku, ProductName, parsedPrice, physicalOnHand, storedImage);
        }
        catch
        {
            if (storedImage.Length > 0 && File.Exists(storedImage))
            {
                File.Delete(storedImage);
            }
            throw;
        }
        Sku = ProductName = Price = ImagePath = "";
        PhysicalOnHand = "0";
        Refresh();
        Status = "Product saved locally.";
    }

    private void Refresh()
    {
        var products = service.List();
        Products.Clear();
        foreach (var product in products)
        {
            // Prices are stored in minor units, so 12550 becomes 125.50.
            Products.Add(new ProductRow(product.Sku, product.Name, product.PriceMinor / 100m, product.PhysicalOnHand, product.ImagePath));
        }
        Status = $"{Products.Count} product(s) stored on this computer.";
    }

    private void SaveStock()
    {
        if (SelectedProduct is null)
        {
            throw new ArgumentException("Select a product first.");
        }
        if (!int.TryParse(PhysicalOnHand, out var physicalOnHand) || physicalOnHand < 0)
        {
            throw new ArgumentException("Enter a whole, non-negative physical stock count.");
        }
        // The SKU is captured before Refresh because Refresh replaces every row in Products.
        var selectedSku = SelectedProduct.Sku;
        service.SetPhysicalOnHand(selectedSku, physicalOnHand);
        Refresh();
        Status = "Physical stock count saved for " + selectedSku + ".";
    }

    private void BrowseImage()
    {
        var dialog = new Microsoft.Win32.OpenFileDialog
        {
            Title = "Choose a product image",
            Filter = "Product images|*.png;*.jpg;*.jpeg;*.bmp|All files|*.*",
            CheckFileExists = true
        };
        if (dialog.ShowDialog() == true)
        {
            ImagePath = dialog.FileName;
        }
    }

    private void SaveImage()
    {
        if (SelectedProduct is null)
        {
            throw new ArgumentException("Select a product first.");
        }
        if (string.IsNullOrWhiteSpace(ImagePath))
        {
            throw new ArgumentException("Choose an image first.");
        }
        var selectedSku = SelectedProduct.Sku;
        var storedImage = StoreImage(ImagePath, selectedSku);
        try
        {
            service.SetImagePath(selectedSku, storedImage);
            Refresh();
            // Refresh creates new row objects, so the row is found again by SKU; setting it
            // reloads the form from the updated row.
            SelectedProduct = Products.FirstOrDefault(p => p.Sku == selectedSku);
            Status = "Product image saved for " + selectedSku + ".";
        }
        catch
        {
            if (File.Exists(storedImage))
            {
                File.Delete(storedImage);
            }
            throw;
        }
    }

    private string StoreImage(string source, string sku)
    {
        // Lower-casing makes the check case-insensitive, so Photo.JPG passes as .jpg.
        var extension = Path.GetExtension(source).ToLowerInvariant();
        if (extension is not ".png" and not ".jpg" and not ".jpeg" and not ".bmp")
        {
            throw new ArgumentException("Use a PNG, JPG or BMP product image.");
        }
        var folder = Path.Combine(Path.GetDirectoryName(database.Path)!, "ProductImages");
        Directory.CreateDirectory(folder);
        // Only ASCII letters and digits are kept, so "AB-12/x" becomes "AB12x". The GUID keeps
        // names unique even when the filtered SKU is empty or the same product gets several
        // images.
        var safeSku = new string(sku.Where(char.IsAsciiLetterOrDigit).ToArray());
        var destination = Path.Combine(folder, $"{safeSku}-{Guid.NewGuid():N}{extension}");
        File.Copy(source, destination);
        return destination;
    }

    private void Backup()
    {
        var dialog = new Microsoft.Win32.SaveFileDialog
        {
            Filter = "SQLite database (*.db)|*.db",
            FileName = $"oms-backup-{DateTime.Now:yyyyMMdd-HHmmss}.db",
            OverwritePrompt = true
        };
        if (dialog.ShowDialog() != true)
        {
            return;
        }
        database.Backup(dialog.FileName);
        Status = "Backup saved: " + dialog.FileName;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void Changed([CallerMemberName] string? name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

public sealed record ProductRow(string Sku, string Name, decimal Price, int PhysicalOnHand, string ImagePath);

/// <summary>
/// Always executable; CanExecuteChanged ignores subscribers because the state never changes.
/// </summary>
public sealed class ActionCommand(Action action) : ICommand
{
    private Action execute = action;
    public bool CanExecute(object? parameter) => true;
    public void Execute(object? parameter) => execute();
    public event EventHandler? CanExecuteChanged { add { } remove { } }
}
