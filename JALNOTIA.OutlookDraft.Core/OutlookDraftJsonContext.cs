using System.Text.Json.Serialization;

namespace JALNOTIA.OutlookDraft.Core;

[JsonSourceGenerationOptions(PropertyNamingPolicy = JsonKnownNamingPolicy.Unspecified)]
[JsonSerializable(typeof(ExchangeHandoffCodeRequest))]
[JsonSerializable(typeof(OutlookDraftSettings))]
public partial class OutlookDraftJsonContext : JsonSerializerContext;
