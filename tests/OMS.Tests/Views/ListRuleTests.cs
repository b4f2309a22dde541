using System.Reflection;
using System.Reflection.Metadata;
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

    /// <summary>Places that others mend on their branches.</summary>
    private static readonly Dictionary<string, string> MendedElsewhere = new()
    {
        ["ArchiveItemEditViewModel"] = "its lookups are mended with the archive item editor (issue 83, the inventory helper)",
    };

    /// <summary>
    /// A list a picker shows is filled where the view sees it: a list that a lookup fills (a method taking the
    /// SearchFilterModel of an AutoComplete's search, or the lookup's paging) and whose getter returns its field as it is,
    /// is assigned by that lookup through a notifying setter or followed by its change (the lookup names the property to
    /// SetProperty or RaisePropertyChanged); an assignment to the field, or through a setter that raises nothing, leaves
    /// the picker empty.
    /// </summary>
    [Fact]
    public void A_list_that_a_lookup_fills_raises_its_change_when_assigned()
    {
        using var views = new ViewBindings();
        using var calls = new MethodCalls();
        var failures = new List<string>();
        const BindingFlags declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var type in views.OmsTypes().Where(type => !type.IsInterface && !MendedElsewhere.ContainsKey(type.Name)))
        {
            var lookups = (ViewBindings.Try(() => type.GetMethods(declared)) ?? [])
                .Where(method => ViewBindings.Try(() => method.GetParameters().Any(parameter => parameter.ParameterType.Name == "SearchFilterModel")) == true)
                .Select(method => method.Name).ToHashSet();
            if (lookups.Count == 0)
            {
                continue;
            }

            var handle = calls.Type(type.FullName!);
            foreach (var property in ViewBindings.Try(() => type.GetProperties(declared)) ?? [])
            {
                var field = calls.GetterField(handle, property.Name);
                if (field.IsNil || ViewBindings.Try(() => property.PropertyType) is not { } shownType || shownType.FullName == "System.String"
                    || ViewBindings.Try(() => shownType.GetInterfaces().Any(i => i.FullName == "System.Collections.IEnumerable")) != true)
                {
                    continue;
                }

                bool Raises(string method) => calls.Reached(handle, method) is var reached
                    && (reached.Contains((MethodCalls.Token, "get_" + property.Name)) || reached.Contains((MethodCalls.Token, property.Name)));
                var writers = calls.Writers(field);
                if (!Raises("set_" + property.Name))
                {
                    writers.UnionWith(calls.Callers(handle, "set_" + property.Name));
                }

                failures.AddRange(writers.Where(writer => lookups.Contains(writer) && !Raises(writer))
                    .Select(writer => $"{type.Name}.{property.Name} ({calls.Field(field).Name}) is assigned in {writer} without its change"));
            }
        }

        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures.Order()));
    }
}
