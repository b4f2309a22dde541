using Oms.Domain;

namespace Oms.Application;

/// <summary>Product storage used by ProductService; Oms.Infrastructure implements it over SQLite.</summary>
public interface IProductRepository
{
    IReadOnlyList<Product> List();
    void Add(Product product);
    void SetPhysicalOnHand(string sku, int count);
    void SetImagePath(string sku, string imagePath);
}

/// <summary>Raised when a product's SKU is already stored.</summary>
public sealed class DuplicateSkuException(string sku) : ArgumentException($"SKU {sku} already exists.")
{
    public string Sku { get; } = sku;
}

/// <summary>Product master use cases behind the product window.</summary>
public sealed class ProductService(IProductRepository repository)
{
    public IReadOnlyList<Product> List() => repository.List();

    /// <summary>Price is in currency units and is stored in hundredths, so 125.50 becomes 12550.</summary>
    public Product Add(string sku, string name, decimal price, int physicalOnHand = 0, string imagePath = "")
    {
        if (price < 0) throw new ArgumentOutOfRangeException(nameof(price), "Price cannot be negative.");
        var minor = price * 100m;
        if (minor != decimal.Truncate(minor)) throw new ArgumentException("Price can have at most two decimal places.", nameof(price));
        var product = new Product(Guid.NewGuid(), sku, name, (long)minor, physicalOnHand, imagePath);
        repository.Add(product);
        return product;
    }

    public void SetPhysicalOnHand(string sku, int count)
    {
        if (count < 0) throw new ArgumentOutOfRangeException(nameof(count), "Physical stock cannot be negative.");
        repository.SetPhysicalOnHand(sku, count);
    }

    public void SetImagePath(string sku, string imagePath) => repository.SetImagePath(sku, imagePath);
}
