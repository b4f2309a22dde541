/*
 * Shows the result of a catalog creation and passes the user's next step back to the code that
 * opened the dialog. InitViewParamsInternal copies the "InputModel" values into read-only fields.
 * The display properties, including the composed message and the brand text, are built from those
 * fields. Each command sets a result on the dialog container: a CatalogCreatedAction for either
 * navigation choice, or null for close.
 */
using MireDex.Client.Commands;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class CatalogCreatedDialogViewModel : BaseViewModel
{
    private string _headline;

    private string _catalogName;

    private int _itemCount;

    private string _brandDisplay;

    public CatalogCreatedDialogViewModel(
        NavigationManager navigationManager, 
        Messenger messenger, 
        MireDex.Client.Utils.ViewParams viewParams) : 
            base(navigationManager, messenger, viewParams) {}

    public DelegateCommand OpenCatalogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(
            () => OpenCatalogCommand, OpenCatalog);

    public DelegateCommand ViewInListCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(
            () => ViewInListCommand, ViewInList);

    public DelegateCommand CloseCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(
            () => CloseCommand, Close);

    public string Headline => _headline;

    public string CatalogName => _catalogName;

    public int ItemCount => _itemCount;

    public string BrandDisplay => _brandDisplay;

    /// <summary>
    /// Composite human text. Formatted as:
    /// <c>“&lt;Name&gt;” was created with N items.</c>
    /// </summary>
    public string Message =>
        $"“{CatalogName}” was created with {ItemCount} item{(ItemCount == 1 ? "" : "s")}.";

    /// <summary>
    /// A null, empty or whitespace-only brand is shown as an em dash, so the label is never blank.
    /// </summary>
    public string BrandText =>
        string.IsNullOrWhiteSpace(BrandDisplay) ? "—" : BrandDisplay;

    protected override void InitViewParamsInternal()
    {
        // With no "InputModel" entry the fields keep their defaults, and Message reads “” was
        // created with 0 items.
        if (ViewParams.HasValue<CatalogCreatedInput>("InputModel"))
        {
            var input = ViewParams.Get<CatalogCreatedInput>("InputModel");
            _headline = input.Headline;
            _catalogName = input.CatalogName;
            _itemCount = input.ItemCount;
            _brandDisplay = input.BrandDisplay;
        }
    }

    private void OpenCatalog(BaseDialogContent dialog)
    {
        // The null-conditional lets the command run without a dialog parameter, and in that case
        // no result is set.
        dialog?.DialogContainer.SetResult(CatalogCreatedAction.OpenCatalog);
    }

    private void ViewInList(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(CatalogCreatedAction.ViewInList);
    }

    private void Close(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }
}
