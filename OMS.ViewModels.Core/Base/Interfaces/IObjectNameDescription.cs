namespace OMS.ViewModels.Core.Base.Interfaces
{
    /// <summary>
    /// An order line as the cut and paste of order lines hands it around (its item's name and
    /// description travel with it).
    /// </summary>
    public interface IObjectNameDescription
    {
    }
}
