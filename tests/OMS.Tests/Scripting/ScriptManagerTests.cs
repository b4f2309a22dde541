/*
 * ScriptManager.Compile<T> runs a script text with named variables and returns the named result
 * converted to T. For example, 2.5 × 4 gives 10.0. One manager's later runs do not see variables
 * set by earlier ones.
 */
using OMS.Scripting;
using OMS.Scripting.Models;
using Xunit;

namespace OMS.Tests.Scripting;

public class ScriptManagerTests
{
    [Fact]
    public void Compile_RunsTheScriptWithItsVariablesAndReadsTheResult()
    {
        var manager = new ScriptManager();

        var result = manager.Compile<double>("total = price * quantity", "total",
            new ScriptVariableModel("price", 2.5), new ScriptVariableModel("quantity", 4));

        Assert.Equal(10.0, result);
    }

    [Fact]
    public void Compile_DoesNotLeakVariablesBetweenRuns()
    {
        var manager = new ScriptManager();
        manager.Compile<int>("x = 1", "x");

        // "x" was set only by the earlier run, so this run must fail.
        Assert.ThrowsAny<Exception>(() => manager.Compile<int>("y = x + 1", "y"));
    }
}
