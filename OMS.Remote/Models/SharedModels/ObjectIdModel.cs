namespace OMS.Models.SharedModels;

/// <summary>
/// Request model that carries the id of one object (sent as the query of a GET).
/// </summary>
public class ObjectIdModel
{
    public ObjectIdModel(long id)
    {
        Id = id;
    }

    public long Id { get; set; }
}
