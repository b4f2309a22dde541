using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A dialog is opened with the parameter type its view takes: for each ShowDialogControl&lt;TParam, TResult, TDialog&gt; or
/// ShowControl&lt;TParam, TResult, TControl&gt; call and each new DialogControl&lt;T&gt;(typeof(View)) whose ShowDialog&lt;TParam&gt; is
/// called (ShowDialog() hands an object), the view is a BaseDialogContent&lt;TParam&gt;, as DialogControl.ShowDialog casts it; a
/// view that is no dialog content is opened through ShowControl, which shows it in a dialog container. The calls are read
/// from the IL (as MethodCalls reads it), and the views' bases from the metadata, since loading the views needs WPF.
/// </summary>
public class DialogParamTests
{
    private static readonly string[] Assemblies = ["OMS.dll", "OMS.Quoting.dll", "OMS.Measurements.dll", "OMS.Managers.dll", "OMS.ViewModels.Core.dll", "OMS.Core.dll", "OMS.Controls.dll", "OMS.View.Core.dll"];

    [Fact]
    public void A_dialog_is_opened_with_the_parameter_type_its_view_takes()
    {
        var readers = Assemblies.Select(assembly => new MethodCalls(assembly)).ToList();
        try
        {
            // ShowControl shows its view in a dialog container where it reaches ShowDialogContainer and not the typed dialog.
            var navigation = readers[Array.IndexOf(Assemblies, "OMS.ViewModels.Core.dll")];
            var reached = navigation.Reached(navigation.Type("OMS.ViewModels.Core.Navigation.NavigationManager"), "ShowControl");
            var container = reached.Any(call => call.Name == "ShowDialogContainer") && !reached.Any(call => call.Name == "ShowDialogControl");
            var failing = new SortedDictionary<string, string>();
            foreach (var calls in readers)
            {
                foreach (var method in calls.Reader.MethodDefinitions)
                {
                    var (view, created) = ("", "");
                    foreach (var (code, token, _) in calls.Instructions(method))
                    {
                        view = code == OpCodes.Ldtoken && MetadataTokens.EntityHandle(token) is { Kind: HandleKind.TypeDefinition or HandleKind.TypeReference } type ? calls.FullName(type).Split('.', '+')[^1] : view;
                        var callee = code.FlowControl == FlowControl.Call && code != OpCodes.Calli ? calls.Callee(token) : default;
                        var dialogControl = callee.Name is "ShowDialog" or ".ctor" && calls.FullName(callee.Parent) == "OMS.View.Core.Controls.Dialog.DialogControl`1";
                        created = code == OpCodes.Newobj && dialogControl ? view : created;
                        var (opened, param) = callee.Name == "ShowDialog" && dialogControl ? (created, calls.TypeArguments(token) is [var typed] ? typed : "Object")
                            : callee.Name is "ShowDialogControl" or "ShowControl" && calls.TypeArguments(token) is [var given, _, var dialog] ? (dialog, given) : ("", "");
                        if (opened is "" || opened.StartsWith('!') || param is "" || param.StartsWith('!') || Takes(readers, opened) is not { } takes)
                        {
                            continue;
                        }

                        var fault = callee.Name == "ShowControl" && container ? takes == "" ? null : $"{opened} is a BaseDialogContent<{takes}>, which ShowControl shows in a dialog container"
                            : takes == "" ? $"{opened} is no dialog content, which {callee.Name} casts to BaseDialogContent<{param}>"
                            : takes == param ? null : $"{opened} is a BaseDialogContent<{takes}>, which {callee.Name} casts to BaseDialogContent<{param}>";
                        if (fault != null)
                        {
                            failing[$"{calls.Reader.GetString(calls.Reader.GetTypeDefinition(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType())).Name)}: {opened}"] = fault;
                        }
                    }
                }
            }

            // A listed key that no longer fails is reported, so that each one met leaves its list.
            var failures = failing.Where(fault => !FirstCommit.ContainsKey(fault.Key)).Select(fault => $"{fault.Key}: {fault.Value}, so the dialog throws before it opens")
                .Concat(FirstCommit.Keys.Except(failing.Keys).Select(key => $"{key} is listed but no longer fails: drop it")).ToList();
            Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
        }
        finally
        {
            readers.ForEach(calls => calls.Dispose());
        }
    }

    /// <summary>
    /// The type argument of the view's BaseDialogContent&lt;T&gt;, named as the IL's type arguments name it ("String",
    /// "List`1&lt;Int64&gt;"); "" for a view that is no dialog content, null for a view not found.
    /// </summary>
    private static string? Takes(List<MethodCalls> readers, string view)
    {
        foreach (var calls in readers)
        {
            foreach (var handle in calls.Reader.TypeDefinitions.Where(type => calls.Reader.GetString(calls.Reader.GetTypeDefinition(type).Name) == view))
            {
                var based = calls.Reader.GetTypeDefinition(handle).BaseType;
                for (; based.Kind == HandleKind.TypeDefinition; based = calls.Reader.GetTypeDefinition((TypeDefinitionHandle)based).BaseType)
                {
                }

                return based.Kind == HandleKind.TypeSpecification && calls.Reader.GetTypeSpecification((TypeSpecificationHandle)based).DecodeSignature(MethodCalls.ShortNames.Instance, null) is var name
                    && name.StartsWith("BaseDialogContent`1<") ? name["BaseDialogContent`1<".Length..^1] : "";
            }
        }

        return null;
    }

    /// <summary>The first commit's own openers of its own dialogs with another parameter type than the view takes, as "Caller: Dialog", with the reason they stay (README, "Known limitations").</summary>
    private static readonly Dictionary<string, string> FirstCommit = new()
    {
    };
}
