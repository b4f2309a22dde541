/*
 * Stores and reads Product rows in the SQLite Products table, opening a new connection from
 * OmsDatabase for each call and disposing it when the call ends. Blank image paths are written as
 * NULL and read back as empty strings. Stock-count changes are checked in SQL against the
 * quantities already held in StockReservations.
 */
using Microsoft.Data.Sqlite;
using Oms.Application;
using Oms.Domain;

namespace Oms.Infrastructure;

public sealed class SqliteProductRepository(OmsDatabase database) : IProductRepository
{
    public IReadOnlyList<Product> List()
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        // COALESCE turns a NULL ImagePath into '' so GetString(5) can read it; rows come back
        // sorted by Sku.
        command.CommandText = "SELECT Id, Sku, Name, PriceMinor, PhysicalOnHand, COALESCE(ImagePath,'') FROM Products ORDER BY Sku;";
        using var reader = command.ExecuteReader();
        var products = new List<Product>();
        while (reader.Read())
            products.Add(new Product(Guid.Parse(reader.GetString(0)), reader.GetString(1), reader.GetString(2), reader.GetInt64(3), reader.GetInt32(4), reader.GetString(5)));
        return products;
    }

    public void Add(Product product)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = """
            INSERT INTO Products (Id, Sku, Name, PriceMinor, PhysicalOnHand, ImagePath)
            VALUES ($id, $sku, $name, $price, $stock, $image);
            """;
        command.Parameters.AddWithValue("$id", product.Id.ToString());
        command.Parameters.AddWithValue("$sku", product.Sku);
        command.Parameters.AddWithValue("$name", product.Name);
        command.Parameters.AddWithValue("$price", product.PriceMinor);
        command.Parameters.AddWithValue("$stock", product.PhysicalOnHand);
        // Empty or whitespace-only paths become NULL, which List later returns as an empty string.
        command.Parameters.AddWithValue("$image", string.IsNullOrWhiteSpace(product.ImagePath) ? DBNull.Value : product.ImagePath);
        // Only extended error code 2067 becomes DuplicateSkuException; any other SqliteException
        // passes through unchanged.
        try { command.ExecuteNonQuery(); }
        catch (SqliteException ex) when (ex.SqliteExtendedErrorCode == 2067) { throw new DuplicateSkuException(product.Sku); }
    }

    public void SetPhysicalOnHand(string sku, int count)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        // The reservation check and the write run in one statement. With 3 units reserved for the
        // SKU, setting 2 updates no rows, while setting 3 or more succeeds.
        command.CommandText = "UPDATE Products SET PhysicalOnHand=$count WHERE Sku=$sku AND $count >= (SELECT COALESCE(SUM(Quantity),0) FROM StockReservations WHERE Sku=$sku)";
        command.Parameters.AddWithValue("$count", count); command.Parameters.AddWithValue("$sku", sku.Trim());
        // Zero affected rows covers both an unknown SKU and a count below the reserved total, so
        // the one message names both causes.
        if (command.ExecuteNonQuery() == 0) throw new ArgumentException("Product not found or count is below stock already reserved for orders.");
    }

    public void SetImagePath(string sku, string imagePath)
    {
        using var connection = database.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "UPDATE Products SET ImagePath=$image WHERE Sku=$sku";
        command.Parameters.AddWithValue("$image", imagePath);
        command.Parameters.AddWithValue("$sku", sku.Trim());
        if (command.ExecuteNonQuery() == 0) throw new ArgumentException("Product was not found.");
    }
}
