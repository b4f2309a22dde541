using System.Reflection.Emit;
using OMS.Tests.Views;
using Xunit;

namespace OMS.Tests.Program;

/// <summary>
/// Each sign-in with typed credentials (the sign-in window's, the unlock window's, the shipping lock override's) hands
/// the auth service's Login, as its login and password, what its screen's inputs hold as typed: its own Email, then its
/// own Password (the properties those views bind their e-mail and password inputs to), by the IL's stack, since loading
/// the view models needs WPF.
/// </summary>
public class SignInTests
{
    [Fact]
    public void Login_gets_the_typed_email_and_password()
    {
        using var calls = new MethodCalls();
        var (signIns, failures) = (new List<string>(), new List<string>());
        foreach (var method in calls.Reader.MethodDefinitions.Where(method => calls.Calls(method).Any(call => call.Name == "Login")))
        {
            var owner = calls.FullName(calls.OuterType(calls.Reader.GetMethodDefinition(method).GetDeclaringType())).Split('.')[^1];
            // A value read from a getter is the getter's property name.
            object? Push(OpCode code, int token, List<object?> popped) =>
                code.FlowControl == FlowControl.Call && calls.Callee(token).Name is var getter && getter.StartsWith("get_") ? getter[4..] : null;
            foreach (var (code, token, popped) in calls.Walk(method, Push, []))
            {
                if (code.FlowControl == FlowControl.Call && calls.Callee(token) is { Name: "Login" } callee && calls.FullName(callee.Parent) == "OMS.Remote.Services.AuthService")
                {
                    signIns.Add(owner);
                    if (popped.Count < 3 || popped[1] as string != "Email" || popped[2] as string != "Password")
                    {
                        failures.Add($"{owner} hands Login({popped.ElementAtOrDefault(1) ?? "?"}, {popped.ElementAtOrDefault(2) ?? "?"}, …), not its Email and Password as typed");
                    }
                }
            }
        }

        // The sign-in window's two calls (online, and offline when the server is unreachable) are among those read.
        Assert.Equal(2, signIns.Count(owner => owner == "LoginViewModel"));
        Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
    }
}
