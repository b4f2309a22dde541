namespace Oms.Domain;

public sealed record SellerAccount(string Id, Marketplace Marketplace, string Name);
public sealed record OrderLine(string Id, string OrderId, string LineId, string Sku, int Quantity, string Courier, string RemoteStatus, string LocalStatus, string OrderDate);
public sealed record LabelPage(string DocumentId, int Page, string FilePath, string FileName, string OrderId, string Sku, string Courier);
public sealed record PrintHistory(string Time, string Marketplace, string Account, string Action, int Pages, string Details);
/// <summary>
/// Coordinates are fractions of the page, so the defaults (0, 0, 1, 1) select the whole page.
/// </summary>
public sealed record CropArea(double X = 0, double Y = 0, double Width = 1, double Height = 1)
{
    public void Validate()
    {
        // Summing the four values catches any NaN or infinity in one test. The 1.000001 bound
        // allows for rounding, so X 0.3 plus Width 0.7 passes even if the sum lands just above 1.
        if (!double.IsFinite(X + Y + Width + Height) || X < 0 || Y < 0 || Width <= 0 || Height <= 0 || X + Width > 1.000001 || Y + Height > 1.000001)
            throw new ArgumentException("Crop must be inside the page with a positive width and height.");
    }
}
