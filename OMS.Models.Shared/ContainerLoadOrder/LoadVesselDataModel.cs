/*
 * Result of a vessel data load. The VesselDataModel constructor sets only VesselData, the string
 * constructor sets only Error, and the parameterless one leaves both null.
 */
namespace OMS.Models.Shared.ContainerLoadOrder;

public class LoadVesselDataModel
{
    public LoadVesselDataModel(VesselDataModel data)
    {
        VesselData = data;
    }
    
    public LoadVesselDataModel(string error)
    {
        Error = error;
    }
    
    public LoadVesselDataModel() { }
    
    public string Error { get; set; }
    public VesselDataModel VesselData { get; set; }
}
