namespace OMS.Remote.Services.Payment
{
    /// <summary>
    /// Whether repeated (replayed) payments are looked for, switched on separately for checks and
    /// for cards.
    /// </summary>
    public class ReplayCheckDetectionSettings
    {
        public bool ReplayCheckEnabled { get; set; }
        public bool ReplayCreditCardEnabled { get; set; }
    }
}
