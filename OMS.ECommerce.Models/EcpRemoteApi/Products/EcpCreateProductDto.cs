namespace OMS.ECommerce.Models.EcpRemoteApi.Products;

/// <summary>
/// One listing of a batch sent to a channel (EcpListingsInfoModel.Listings). Its
/// caller only carries it and reads no member of it.
/// </summary>
public class EcpCreateProductDto
{
}
