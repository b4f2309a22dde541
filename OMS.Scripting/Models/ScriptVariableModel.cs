/*
 * Holds one name and value pair that ScriptManager.Compile binds into a script scope before the
 * script runs.
 */
namespace OMS.Scripting.Models;

public class ScriptVariableModel
{
    #region Constructor

    public ScriptVariableModel()
    {
    }

    public ScriptVariableModel(string variableName, object variable)
    {
        VariableName = variableName;
        Variable = variable;
    }

    #endregion

    #region Instance properties

    public string VariableName { get; set; }

    /// <summary>
    /// Typed as object so that a value of any type can be exposed to the script.
    /// </summary>
    public object Variable { get; set; }

    #endregion
}
