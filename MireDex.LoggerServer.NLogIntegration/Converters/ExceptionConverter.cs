/*
 * Serializes an Exception with Newtonsoft.Json as one flat JSON object with a fixed set of
 * property names. The logger target uses it to turn a log event's exception into a string. Reading
 * JSON back always yields null.
 */
using Newtonsoft.Json;
using Exception = System.Exception;

namespace MireDex.LoggerServer.NLogIntegration.Converters;

public class ExceptionConverter : JsonConverter<Exception>
{
    public override void WriteJson(JsonWriter writer, Exception? value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        writer.WritePropertyName("Message");
        writer.WriteValue(value.Message);
        // StackTrace, StackTraceString and RemoteStackTraceString all carry the same
        // Exception.StackTrace text.
        writer.WritePropertyName("StackTrace");
        writer.WriteValue(value.StackTrace);
        writer.WritePropertyName("StackTraceString");
        writer.WriteValue(value.StackTrace);
        // Inner exceptions are not recursed into, so only the outermost exception's details are
        // written.
        writer.WritePropertyName("InnerException");
        writer.WriteNull();
        writer.WritePropertyName("HelpURL");
        writer.WriteValue(value.HelpLink);
        writer.WritePropertyName("HResult");
        writer.WriteValue(value.HResult);
        writer.WritePropertyName("Source");
        writer.WriteValue(value.Source);
        writer.WritePropertyName("RemoteStackTraceString");
        writer.WriteValue(value.StackTrace);
        writer.WritePropertyName("ExceptionMethod");
        writer.WriteNull();
        writer.WritePropertyName("WatsonBuckets");
        writer.WriteNull();
        
        writer.WriteEndObject();
    }

    /// <summary>
    /// Returns null whatever the JSON holds.
    /// </summary>
    public override Exception? ReadJson(JsonReader reader, Type objectType, Exception? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        return null;
    }
}
