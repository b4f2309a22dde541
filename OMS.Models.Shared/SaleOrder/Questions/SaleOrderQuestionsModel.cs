/*
 * Holds order-level and item-level question lists. The constructor starts both as empty lists, so
 * callers can add to them without a null check unless a setter replaces them.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Questions;

public class SaleOrderQuestionsModel
{
    public SaleOrderQuestionsModel()
    {
        this.OrderQuestions = new List<SaleOrderQuestionModel>();

        this.OrderItemQuestions = new List<SaleOrderQuestionModel>();
    }

    public IList<SaleOrderQuestionModel> OrderQuestions { get; set; }

    public IList<SaleOrderQuestionModel> OrderItemQuestions { get; set; }
}
