namespace MireDex.Client.ViewModels
{
    /// <summary>
    /// Marks a list row view model whose edit dialog opens by a numeric id.
    /// </summary>
    public interface IBaseListItemModel
    {
    }
}
