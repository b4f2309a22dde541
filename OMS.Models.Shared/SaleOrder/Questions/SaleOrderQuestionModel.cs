/*
 * Pairs one question's text with its answer under a numeric id.
 */
namespace OMS.Models.Shared.SaleOrder.Questions;

public class SaleOrderQuestionModel
{
    public long Id { get; set; }

    public string Question { get; set; }

    public string Answer { get; set; }
}
