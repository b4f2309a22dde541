using System.Reflection;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.ViewModels.CartonCBM;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The sale order line's pieces per unit (F10): the pieces typed work out the quantity that Save hands back to the line.
/// </summary>
public class ItemJobTests
{
    [Fact]
    public void Pieces_typed_in_the_pieces_per_unit_dialog_work_out_the_line_quantity()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields its setters use are laid as
        // the constructor lays them.
        var dialog = LaidViewModels.Lay<PiecesPerUnitEditViewModel>();
        typeof(PiecesPerUnitEditViewModel).GetField("_cartonCaseManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new CartonCaseManager());

        dialog.PiecesPerUnit = 12;
        dialog.Qty = 36;

        Assert.Equal(3m, dialog.Result);
    }

    [Fact]
    public void A_rate_typed_in_the_pieces_per_unit_dialog_stays_when_the_pieces_are_typed()
    {
        var dialog = LaidViewModels.Lay<PiecesPerUnitEditViewModel>();
        typeof(PiecesPerUnitEditViewModel).GetField("_cartonCaseManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(dialog, new CartonCaseManager());
        dialog.PiecesPerUnit = 3;
        dialog.RatePerPiece = 0.25m;

        dialog.Rate = 1m;
        dialog.Qty = 6;

        Assert.Equal(1m, dialog.Rate);
        Assert.Equal(2m, dialog.Result);
    }
}
