namespace MireDex.Client.Helpers.RaisePlanner
{
    /// <summary>
    /// Timer-side counterpart of RaisePlanner; holds the environment the client is signed in to,
    /// set at login from the company settings.
    /// </summary>
    public static class RaiseTimer
    {
        public static string EnvironmentIdentifier { get; set; }
    }
}
