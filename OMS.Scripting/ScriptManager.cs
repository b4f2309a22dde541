/*
 * Runs IronPython source on one engine shared across calls and returns one named variable as T.
 * Each Compile call seeds a new scope with the supplied variables, runs the script, then reads the
 * result.
 */
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;
using OMS.Scripting.Models;

namespace OMS.Scripting;

public class ScriptManager
{
    #region Fields

    private readonly ScriptEngine _engine;

    #endregion

    #region Constructor

    public ScriptManager()
    {
        _engine = Python.CreateEngine();
    }

    #endregion

    #region Public methods

    public T Compile<T>(string script, string resultVariableName, params ScriptVariableModel[] scopeVariables)
    {
        // A fresh scope per call keeps one script's variables from carrying over into the next.
        var scope = _engine.CreateScope();

        foreach (var variable in scopeVariables)
        {
            scope.SetVariable(variable.VariableName, variable.Variable);
        }
        
        _engine.Execute(script, scope);

        var result = scope.GetVariable<T>(resultVariableName);

        return result;
    }

    #endregion
}
