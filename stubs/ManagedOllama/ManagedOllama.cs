// Stand-in for ManagedOllama, the Oms.Desktop help assistant's runtime for a bundled local Ollama
// LLM server. Its source is not in the repository and no NuGet package serves it. This plain
// stand-in lets the assistant run: it starts no server; it talks to an Ollama server already
// listening on 127.0.0.1:11434 through Ollama's /api/chat, and reports the bundle as missing
// (so OmsHelp answers from its built-in catalog) unless an Ollama executable sits in the
// "ollama" folder beside the program. Compiled into Oms.Desktop by its project file.
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

namespace Oms.Desktop.Ai;

internal sealed class ManagedOllama : IDisposable
{
    private const string Endpoint = "http://127.0.0.1:11434/api/chat";
    private const string Model = "llama3.2";
    private readonly HttpClient http = new() { Timeout = TimeSpan.FromMinutes(3) };

    /// <summary>Null when the local AI bundle is installed, else the reason it cannot be used.</summary>
    internal static string? CheckBundle()
    {
        var folder = Path.Combine(AppContext.BaseDirectory, "ollama");
        return File.Exists(Path.Combine(folder, "ollama.exe")) || File.Exists(Path.Combine(folder, "ollama"))
            ? null
            : "The local AI bundle is not installed.";
    }

    /// <summary>Sends one system and one user message; the reply must follow the JSON schema.</summary>
    internal async Task<string> ChatAsync(string system, string user, object schema, CancellationToken token)
    {
        var request = new
        {
            model = Model,
            stream = false,
            format = schema,
            messages = new[] { new { role = "system", content = system }, new { role = "user", content = user } }
        };
        using var response = await http.PostAsJsonAsync(Endpoint, request, token);
        response.EnsureSuccessStatusCode();
        using var body = JsonDocument.Parse(await response.Content.ReadAsStringAsync(token));
        return body.RootElement.GetProperty("message").GetProperty("content").GetString()
            ?? throw new InvalidDataException("The local AI returned no answer.");
    }

    public void Dispose() => http.Dispose();
}
