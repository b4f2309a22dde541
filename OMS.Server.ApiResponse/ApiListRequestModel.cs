/*
 * Wraps a collection of items as the body of a request.
 */
using System.Collections.Generic;

namespace OMS.Server.ApiResponse.Shared.Models;

public class ApiListRequestModel<T>
{
    public ApiListRequestModel()
    {
    }

    public ApiListRequestModel(ICollection<T> list)
    {
        List = list;
    }
    
    /// <summary>
    /// Stays null when the parameterless constructor is used.
    /// </summary>
    public IEnumerable<T> List { get; set; }
}
