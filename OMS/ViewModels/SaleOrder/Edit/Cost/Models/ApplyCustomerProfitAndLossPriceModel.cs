using OMS.Models.Shared.Enums;

namespace OMS.ViewModels.SaleOrder.Edit.Cost.Models;

/// <summary>
/// Ap dung gia khach hang moi nhat tu gia von
/// </summary>
public class ApplyCustomerProfitAndLossPriceModel
{
    /// <summary>
    /// Thao dung tu dong
    /// </summary>
    public ApplyCustomerPriceType ApplyPriceType { get; set; }
    
    /// <summary>
    /// Tu dong tinh dua tren gia von
    /// </summary>
    public ProfitAndLossCostType BaseCostType { get; set; }
    
    /// <summary>
    /// Co ap dg chi phi 
    /// </summary>
    public bool IncludeExpenseAmount { get; set; }
    
    /// <summary>
    /// có ap dg chi phi tinh theo % 
    /// </summary>
    public bool IncludeExpenseAmountAndCalculatePercent { get; set; }
    
    /// <summary>
    /// Biên lợi nhuận lý thuyết
    /// </summary>
    public decimal? Margin { get; set; }

    /// <summary>
    /// Gia von tren markup
    /// </summary>
    public decimal? Markup { get; set; }
}
