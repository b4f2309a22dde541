using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Each DevExpress grid column that a view declares shows something: a FieldName, a Binding or a CellTemplate (a column
/// with none draws every cell empty and takes no input). A cell template is bound to the cell's data, not to the row, so
/// each plain binding in it reads the row through RowData.Row (or the cell's Row, Value or Column).
/// </summary>
public class GridColumnTests
{
    private static readonly XNamespace Grid = "http://schemas.devexpress.com/winfx/2008/xaml/grid";

    [Fact]
    public void Grid_columns_show_a_field_or_a_template_bound_through_the_cell_row()
    {
        var root = MainMenuTests.RepositoryRoot();
        var failures = new List<string>();
        foreach (var file in ViewJoinTests.XamlFiles(root))
        {
            foreach (var column in XDocument.Load(file).Descendants(Grid + "GridColumn"))
            {
                var where = $"{Path.GetRelativePath(root, file)}: column {(string?)column.Attributes().FirstOrDefault(a => a.Name.LocalName == "Name") ?? (string?)column.Attribute("Header")}";
                var template = column.Element(Grid + "GridColumn.CellTemplate");
                if (column.Attribute("FieldName") == null && column.Attribute("Binding") == null && column.Element(Grid + "GridColumn.Binding") == null && template == null)
                {
                    failures.Add($"{where} has no FieldName, Binding or CellTemplate");
                }

                var bindings = template?.Descendants().SelectMany(e => e.Attributes()).Select(a => a.Value).Where(v => v.StartsWith("{Binding")) ?? [];
                failures.AddRange(bindings
                    .Where(b => !Regex.IsMatch(b, @"(ElementName|RelativeSource|Source)\s*=") && !Regex.IsMatch(b, @"^\{Binding\s+(Path=)?(RowData\.Row|Row|Value|Column)\b"))
                    .Select(b => $"{where}: {b} does not read the cell's row"));
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }
}
