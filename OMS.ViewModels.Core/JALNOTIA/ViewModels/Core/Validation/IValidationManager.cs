using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using OMS.Core.Base.Events;
using OMS.Shared.Common.Weak;
using ValidationResult = OMS.ViewModels.Core.Validation.ValidationResult;

namespace OMS.ViewModels.Core.Validation;

/// <summary>
/// Keeps validation rules keyed by property name, plus named rule groups, and reports errors per
/// property, per group and overall.
/// </summary>
public interface IValidationManager
{
    /// <summary>
    /// Raised with a group name and its new has-errors flag whenever that state changes.
    /// </summary>
    FastSmartWeakEvent<EventHandler<GenericEventArgs<KeyValuePair<string, bool>>>> GroupHasErrorsStateChanged { get; }

    bool HasErrors { get; }

    /// <summary>
    /// Lets callers switch validation on or off for this manager.
    /// </summary>
    bool Enabled { get; set; }

    Dictionary<string, List<IValidationRule>> GetValidationRules();

    List<IValidationRule> GetRules(string property);

    List<string> GetErrors(string property);

    List<string> GetAllErrors();

    List<string> GetGroupErrors(string groupName);

    bool HasGroupErrors(string groupName);

    /// <summary>
    /// Overload taking property lambdas, so names stay correct after a rename.
    /// </summary>
    bool CheckErrors(params Expression<Func<object>>[] properties);

    bool CheckErrors(params string[] properties);

    void AddRule<TP>(Expression<Func<TP>> expression, IValidationRule rule);

    void AddRule(string property, IValidationRule rule);

    void AddRules(PropertyInfo property);

    /// <summary>
    /// Registers rules for the given object, in the same way AddRules does for a single property.
    /// </summary>
    void MapRules(object obj);

    /// <summary>
    /// The whole-object overload skips the can-execute refresh unless asked; the per-property
    /// overload runs it unless told not to.
    /// </summary>
    ValidationResult Validate(object obj, bool runCanExecute = false);

    ValidationResult Validate(PropertyInfo property, object obj, bool runCanExecute = true);

    void RaiseErrorsChanged(object obj);

    /// <summary>
    /// Drops the stored validation state (and so the error) of the property.
    /// </summary>
    void RemoveErrors(string property);

    /// <summary>
    /// Stores an error that no rule produced (e.g. one the server sent back), so it counts in
    /// HasErrors and GetAllErrors until the next call clears it.
    /// </summary>
    void SetLocalValidationError(string error);

    void Dispose();
}
