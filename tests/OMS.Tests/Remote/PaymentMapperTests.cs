/*
 * Checks PaymentMapper in both directions. Map rebuilds the write-off total and numbers the rows
 * of a server payment. MapToDto applied after Map keeps split payment parts tied to their server
 * ids and parent payment.
 */
using OMS.Models.Shared.Payment;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.CustomerCredit;
using Xunit;

namespace OMS.Tests.Remote;

/// <summary>
/// Loading a payment from the server: the write-off total is rebuilt from its rows.
/// </summary>
public class PaymentMapperTests
{
    [Fact]
    public void Map_payment_sums_write_off_rows_and_numbers_them()
    {
        // Each test builds the mapper chain by hand, with no container.
        var mapper = new PaymentMapper(new CustomerCreditMapper(new OrderNoteMapper()));
        var dto = new PaymentDto
        {
            Amount = 100m,
            WriteOffAmounts = new List<WriteOffModel> { new() { Amount = 10.00m }, new() { Amount = 2.50m } }
        };

        var model = mapper.Map(dto);

        // The total is rebuilt from the rows: 10.00 + 2.50 gives 12.50.
        Assert.Equal(12.50m, model.WriteOffAmount);
        // Rows are numbered from 1 in list order, so the two rows get indexes 1 and 2.
        Assert.Equal(new[] { 1, 2 }, model.WriteOffAmounts.Select(x => x.Index));
        // RealAmount stays the dto's Amount of 100; it is not reduced by the 12.50 written off.
        Assert.Equal(100m, model.RealAmount);
    }

    [Fact]
    public void Split_parts_go_back_to_the_server_under_their_own_ids()
    {
        var mapper = new PaymentMapper(new CustomerCreditMapper(new OrderNoteMapper()));
        var dto = new PaymentDto
        {
            Amount = 100m,
            CreditCards = new List<PaymentCreditCardsDto>(),
            SplitPayments = new List<BasePaymentPartDto>
            {
                new() { Id = 21, ReceivePaymentId = 7, Amount = 60m },
                new() { Id = 22, ReceivePaymentId = 7, Amount = 40m }
            }
        };

        // The dto goes through a model and back, so the ids must survive the model in between.
        var back = mapper.MapToDto(mapper.Map(dto));

        // Ids 21 and 22 come back in their order, and each part keeps ReceivePaymentId 7.
        Assert.Equal(new long?[] { 21, 22 }, back.SplitPayments.Select(x => x.Id));
        Assert.All(back.SplitPayments, x => Assert.Equal(7, x.ReceivePaymentId));
    }
}
