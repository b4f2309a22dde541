/*
 * Binds a matrix response's distances with System.Text.Json, as rows of nullable numbers.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace OMS.Shared.Common.Managers.Address.Models
{
    public class OpenRouteServiceMatrixResponse
    {
        [JsonPropertyName("distances")]
        public List<List<double?>> Distances { get; set; }
    }
}
