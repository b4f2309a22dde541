namespace Oms.Desktop;

/// <summary>Outcome chosen in the Meesho confirmation dialog.</summary>
public enum MeeshoAcceptanceOutcome
{
    /// <summary>Accept these checked orders and continue to later batches.</summary>
    Accepted,

    /// <summary>Do not send any acceptance for the whole workflow.</summary>
    Cancelled,

    /// <summary>The confirmation window expired before the operator's choice.</summary>
    TimedOut
}
