using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// What a list screen offers does what it says, over the views whose data context is a ListViewModel subclass (read as
/// ViewBindings reads them) and the IL of their view models (read as MethodCalls reads it), since loading the view models
/// needs WPF.
/// </summary>
public class ListRuleTests
{
    /// <summary>
    /// A Delete deletes: a list view model whose view binds DeleteCommand reaches, from what the command runs (its own
    /// DeleteCommand's handler, or Delete), a delete of a service (a method of a …Service class named …Delete… or
    /// …Remove…). The base Delete only reloads the list; a list whose service has no delete shows no Delete button.
    /// </summary>
    [Fact]
    public void A_list_whose_view_binds_Delete_reaches_a_delete_of_its_service()
    {
        using var views = new ViewBindings();
        var failures = new List<string>();
        foreach (var (list, bound) in views.Bound.Where(entry => ViewBindings.Derives(entry.Key, "ListViewModel`3")))
        {
            if (!bound.Any(binding => binding.Path == "DeleteCommand"))
            {
                continue;
            }

            using var calls = new MethodCalls(Path.GetFileName(list.Assembly.Location));
            var type = calls.Type(list.FullName!);
            var command = calls.Delegates(type, "get_DeleteCommand");
            var reached = calls.Reached(type, command.Count > 0 ? calls.Name(command[0]) : "Delete");
            if (!reached.Any(call => call.Type.EndsWith("Service") && (call.Name.Contains("Delete") || call.Name.Contains("Remove"))))
            {
                failures.Add($"{bound.First(binding => binding.Path == "DeleteCommand").File}: {list.Name} deletes nothing");
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }
}
