using System.Collections.Generic;
using OMS.Models.Shared.Item;

namespace OMS.ViewModels.DamagedItem.Params;
/// <summary>
/// Setup values for the damaged-item screen. Qty and RowItemsCount are nullable, so null means no
/// value was given, and Items may also be unset.
/// </summary>
public class DamagedItemInitParam {
    /// <summary>
    /// Quantidade a ser ajustada 
    /// </summary>
    public decimal? Qty { get; set; }
    /// <summary>
    /// Lista de itens a ser ajustado
    /// </summary>
    public IList<DamagedItemModel> Items { get; set; }
    /// <summary>
    /// Indica que é modo de visualização
    /// </summary>
    public bool IsView { get; set; }
    /// <summary>
    /// Exibe os campos de RMA
    /// </summary>
    public bool ShowRma { get; set; }
    /// <summary>
    /// Quantidade de itens a ser exibido na lista
    /// </summary>
    public int? RowItemsCount { get; set; }
}
