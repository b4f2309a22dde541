namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// Reads bundle slot codes: the slot of a table bundle has the code "bundle key/slot".
/// </summary>
public static class BundleSlotTables
{
    /// <summary>
    /// The table bundle key of a slot code; a code without a slot part is its own key when
    /// wholeCodeIsKey is set, else it has none (null). Null for an empty code.
    /// </summary>
    public static string TableBundleKey(string internalCode, bool wholeCodeIsKey)
    {
        if (string.IsNullOrEmpty(internalCode))
        {
            return null;
        }

        var separator = internalCode.IndexOf('/');
        if (separator < 0)
        {
            return wholeCodeIsKey ? internalCode : null;
        }

        return internalCode.Substring(0, separator);
    }
}
