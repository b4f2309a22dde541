using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Helpers;

// The save-price-changes prompt can come back as nothing at all (cancelled),
// so the raw result needs mapping to a choice before save-time work relies on it.
public class SavePriceChangesChoiceReader
{
    public SavePriceChangesChoice Read(object dialogResult)
    {
        // Anything other than a SavePriceChangesChoice, including null from a cancel, reads as
        // None.
        return dialogResult is SavePriceChangesChoice choice ? choice : SavePriceChangesChoice.None;
    }
}
