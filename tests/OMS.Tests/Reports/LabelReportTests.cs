/*
 * Checks label printing. LabelCopyHelper repeats a two-pallet set as whole sets. The pallet
 * address report rewrites customer paths and sets its page. A custom company item label splits
 * each description across two labels.
 */
using System.Reflection;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Label;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Reports.Label.ItemLabel;
using OMS.Reports.Label.PalletAddressLabel;
using Xunit;

namespace OMS.Tests.Reports;

public class LabelReportTests
{
    /// <summary>
    /// The set has two pallets, so each copy adds two rows; the theory shows 0 and 1 copies both
    /// give 2 rows, and 3 copies give 6.
    /// </summary>
    private static PalletAddressLabelDataSourceRow[] BuildCopies(int copies) =>
        new LabelCopyHelper().RepeatAsCompleteSets<PalletAddressLabelDataSourceRow>(
            new List<PalletAddressLabelDataSourceRow>
            {
                new() { CustomerDisplayName = "Acme/East", PalletNumber = "P1", Index = 1, Count = 2 },
                new() { CustomerDisplayName = "Acme/West", PalletNumber = "P2", Index = 2, Count = 2 },
            },
            copies).ToArray();

    [Fact]
    public void Pallet_label_prints_every_copy_with_the_customer_path_spelled_out()
    {
        var rows = BuildCopies(2);
        var report = new PalletAddressLabelReport { DataSource = rows, IsVerticalAlignment = true };

        report.CreateDocument();

        // Copies keep the set's order: P1, P2, then P1, P2 again.
        Assert.Equal(new[] { "P1", "P2", "P1", "P2" }, rows.Select(r => r.PalletNumber));
        // Printing rewrites each slash in the customer path as " : " on the rows themselves.
        Assert.Equal(new[] { "Acme : East", "Acme : West", "Acme : East", "Acme : West" }, rows.Select(r => r.CustomerDisplayName));
        // Each copy is a new row object, not the same instance repeated.
        Assert.NotSame(rows[0], rows[2]);
        Assert.Same(rows[0], report.GetCurrentRow());
        Assert.True(report.Landscape);
        // After printing, the report is landscape with a page of 600 by 400.
        Assert.Equal((600, 400), (report.PageWidth, report.PageHeight));
    }

    [Theory]
    [InlineData(0, 2)]
    [InlineData(1, 2)]
    [InlineData(3, 6)]
    public void Label_copies_repeat_the_whole_set(int copies, int expectedRows)
    {
        Assert.Equal(expectedRows, BuildCopies(copies).Length);
    }

    [Fact]
    public void Company_item_labels_of_a_custom_layout_each_print_their_own_description_and_name()
    {
        var report = new ItemLabelReport_2_25x_1_25_Company
        {
            Bookmark = "Do not Override",
            DataSource = new List<ItemLabelDataSource>
            {
                new() { Description = "Blue Shirt (Large)" },
                new() { Description = "Red Cap (Small)" },
            },
        };
        // Reads the report's private label fields by name.
        XRLabel Label(string name) => (XRLabel)typeof(ItemLabelReport_2_25x_1_25_Company)
            .GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(report)!;
        var printed = new List<string>();
        // The detail band's BeforePrint fires as each row prints, so the labels' text is captured
        // once per row.
        report.Bands.GetBandByType<DetailBand>().BeforePrint += (_, _) =>
            printed.Add(Label("lblDescription").Text + "|" + Label("lblItemName").Text);

        report.CreateDocument();

        // Each description is split at the parenthesis: the text before it goes to lblDescription
        // and the bracketed size goes to lblItemName.
        Assert.True(printed.SequenceEqual(new[] { "Blue Shirt|(Large)", "Red Cap|(Small)" }),
            $"labels printed: {string.Join(", ", printed)}");
    }
}
