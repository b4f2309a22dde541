using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Questions;

/// <summary>
/// Customer answer to a proposal; both question lists start empty rather than null.
/// </summary>
public class SaleOrderProposalModel
{
    public SaleOrderProposalModel()
    {
        this.OrderItemQuestions = new List<SaleOrderQuestionModel>();

        this.OrderQuestions = new List<SaleOrderQuestionModel>();
    }

    /// <summary>
    /// A Guid rather than the numeric order id.
    /// </summary>
    public Guid Id { get; set; }

    public bool Approve { get; set; }

    /// <summary>
    /// It's needed for checking approving
    /// </summary>
    public string FullNameAnswer { get; set; }

    /// <summary>
    /// It's needed for checking approving
    /// </summary>
    public string TitleAnswer { get; set; }

    /// <summary>
    /// It's needed for checking approving
    /// </summary>
    public string EmailAnswer { get; set; }

    /// <summary>
    /// It's needed for checking approving
    /// </summary>
    public string TermsAndConditionsAnswer { get; set; }

    /// <summary>
    /// It's needed for checking approving
    /// </summary>
    public string TermsOfPaymentAnswer { get; set; }

    public long? SignatureId { get; set; }

    public DateTime? PublicPageApprovalRequestedDate { get; set; }

    /// <summary>
    /// Null until the proposal is approved from the public page.
    /// </summary>
    public DateTime? PublicPageApprovalDate { get; set; }

    public IList<SaleOrderQuestionModel> OrderQuestions { get; set; }

    public IList<SaleOrderQuestionModel> OrderItemQuestions { get; set; }
}
