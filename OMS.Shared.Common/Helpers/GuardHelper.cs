using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Stops an operation whose step failed.
/// </summary>
public static class GuardHelper
{
    /// <summary>
    /// Throws with the step's error text when the step did not succeed.
    /// </summary>
    public static void EnsureSuccess<T>(BodyItemsResult<T> result)
    {
        if (result == null || !result.IsSuccess)
        {
            throw new InvalidOperationException(result?.ErrorMessage ?? "The operation did not succeed.");
        }
    }
}
