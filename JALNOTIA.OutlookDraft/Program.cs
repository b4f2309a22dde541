using System.Text.Json;
using JALNOTIA.OutlookDraft.Core;

// Windows starts this program with the bradero:// link as its one argument (see ProtocolRegistration).
ProtocolRegistration.EnsureRegistered();

// The hosts a link may send the helper to: AllowedDomainSuffixes in OutlookDraftSettings.json beside
// the program; without it only loopback hosts pass the destination policy.
var settingsPath = Path.Combine(AppContext.BaseDirectory, "OutlookDraftSettings.json");
var settings = File.Exists(settingsPath)
    ? JsonSerializer.Deserialize(File.ReadAllText(settingsPath), OutlookDraftJsonContext.Default.OutlookDraftSettings)
    : new OutlookDraftSettings();
var policy = new OutlookDraftDestinationPolicy(settings?.AllowedDomainSuffixes);

try
{
    // Started without a draft link (e.g. by the installer), registering is all there is to do.
    if (!OutlookDraftProtocolRequest.TryParse(args, policy, out var request))
        return 0;

    await new OutlookDraftProtocolHandler().HandleAsync(request);
    return 0;
}
catch (Exception ex)
{
    Console.Error.WriteLine(ex.Message);
    return 1;
}
