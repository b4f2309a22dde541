/*
 * Keeps validation rules per property name, together with the latest pass or fail outcome of each
 * validated property, and answers error queries from those outcomes. Rules come from RuleAttribute
 * declarations through MapRules or AddRules, or from explicit AddRule calls. Validate runs a
 * property's rules in order against its current value and records the result through AddState into
 * the shared state map. When a rule names a RuleGroup, Validate also schedules a debounced group
 * notification. Disabling the manager clears the state map, and while it is disabled every query
 * reports no errors.
 */
using MireDex.Client.Utils;
using OMS.Core.Base.Events;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace OMS.Validation
{
    public class ValidationManager : IValidationManager
    {
        /// <summary>
        /// Starts false, so nothing is validated or reported until Enabled is set to true.
        /// </summary>
        private bool _enabled;
        private readonly TimeSpan _groupValidationDebounceInterval = TimeSpan.FromMilliseconds(200);
        private readonly Dictionary<string, List<IValidationRule>> _validationRules = new Dictionary<string, List<IValidationRule>>();
        /// <summary>
        /// Holds the latest outcome per property name plus the LocalValidationError entry.
        /// HasErrors and every error query read only this map, never the rules.
        /// </summary>
        private readonly Dictionary<string, ValidationState> _state = new Dictionary<string, ValidationState>();
        /// <summary>
        /// This key shares _state with property names, so a property with this exact name would
        /// share its entry.
        /// </summary>
        private const string LocalValidationErrorKey = "LocalValidationError";
        /// <summary>
        /// One Debouncer per group name. Each is created on first use and never removed, not even
        /// by Dispose.
        /// </summary>
        private readonly Dictionary<string, Debouncer> _debouncers = new Dictionary<string, Debouncer>();

        #region RX

        /// <summary>
        /// Raised from the debounced callback with the group name and whether the group has errors
        /// at that moment. No comparison with the previous value is made before raising.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<GenericEventArgs<KeyValuePair<string, bool>>>> GroupHasErrorsStateChanged { get; } =
                new FastSmartWeakEvent<EventHandler<GenericEventArgs<KeyValuePair<string, bool>>>>();

        #endregion

        #region PROPERTIES

        public bool HasErrors => _state.Any(x => !x.Value.State);

        public bool Enabled
        {
            get => _enabled;
            set => SetEnabled(value);
        }

        #endregion

        /// <summary>
        /// Returns the live dictionary, so any change a caller makes alters this manager's rules.
        /// </summary>
        public Dictionary<string, List<IValidationRule>> GetValidationRules() => _validationRules;

        public List<IValidationRule> GetRules(string property)
        {
            if (!_validationRules.TryGetValue(property, out var rules))
            {
                // This fresh empty list is not stored, so adding to it registers nothing.
                return new List<IValidationRule>();
            }

            return rules;
        }

        /// <summary>
        /// Returns null, not an empty list, when the manager is disabled, nothing failed, the
        /// property was never validated, or its last result passed. Otherwise it returns a one-item
        /// list holding the stored message.
        /// </summary>
        public List<string> GetErrors(string propertyInfo)
        {
            if (!Enabled)
            {
                return null;
            }

            if (!HasErrors)
            {
                return null;
            }

            if (!_state.TryGetValue(propertyInfo, out var state))
            {
                return null;
            }

            if (state.State)
            {
                return null;
            }

            return [state.Error];
        }

        /// <summary>
        /// Gets all errors from rules that belong to a specific rule group
        /// </summary>
        /// <param name="groupName">The name of the rule group (e.g., "Address")</param>
        /// <returns>List of error messages from all rules in the specified group</returns>
        public List<string> GetGroupErrors(string groupName)
        {
            if (!Enabled)
            {
                return null;
            }

            if (!HasErrors)
            {
                return null;
            }

            if (string.IsNullOrEmpty(groupName))
            {
                return null;
            }

            // Find all rules that belong to the specified group
            var groupRules = _validationRules
                .Where(x => x.Value.Any(attr => !string.IsNullOrEmpty(attr.RuleGroup) && attr.RuleGroup == groupName))
                .ToList();

            // A property belongs to the group if any of its rules names the group. Its whole
            // stored error then counts, even when the failing rule names another group or none.
            if (groupRules.Count == 0)
            {
                return null;
            }

            // Collect all errors from rules in the specified group
            var groupErrors = new List<string>();
            foreach (var rule in groupRules)
            {
                var propertyErrors = GetErrors(rule.Key);
                if (propertyErrors is not null && propertyErrors.Any())
                {
                    groupErrors.AddRange(propertyErrors);
                }
            }

            // Returns null for the early-exit cases above, but an empty list when every property
            // in the group passes. That is why HasGroupErrors checks for both.
            return groupErrors;
        }

        /// <summary>
        /// Checks if a specific rule group has any validation errors
        /// </summary>
        /// <param name="groupName">The name of the rule group (e.g., "Address")</param>
        /// <returns>True if the group has errors, false otherwise</returns>
        public bool HasGroupErrors(string groupName)
        {
            var groupErrors = GetGroupErrors(groupName);
            return groupErrors is not null && groupErrors.Any();
        }

        /// <summary>
        /// Unlike GetErrors, this returns an empty list instead of null. Failed entries with an
        /// empty message are skipped, and the local validation error is included.
        /// </summary>
        public List<string> GetAllErrors()
        {
            if (!Enabled)
            {
                return [];
            }

            if (!HasErrors)
            {
                return [];
            }

            var errors = new List<string>();
            foreach (var stateKeyValue in _state)
            {
                if (!stateKeyValue.Value.State && !string.IsNullOrEmpty(stateKeyValue.Value.Error))
                {
                    errors.Add(stateKeyValue.Value.Error);
                }
            }

            return errors;
        }

        public void AddRule(string property, IValidationRule rule)
        {
            // The list is created on first use. Adding the same rule twice keeps it twice.
            if (!_validationRules.ContainsKey(property))
            {
                _validationRules.Add(property, new List<IValidationRule>());
            }

            _validationRules[property].Add(rule);
        }

        public void AddRules(PropertyInfo property)
        {
            var attrs = property.GetCustomAttributes(typeof(RuleAttribute), true);
            var propertyName = property.Name;

            foreach (RuleAttribute attr in attrs)
            {
                AddRule(propertyName, attr);
            }

            if (_validationRules.ContainsKey(propertyName))
            {
                // Re-sorts the property's whole list by Order, including rules added earlier
                // through AddRule. OrderBy is stable, so rules A, B and C with Order 2, 1, 1 run
                // as B, C, A.
                _validationRules[propertyName] = _validationRules[propertyName].OrderBy(x => x.Order).ToList();
            }
        }

        public void MapRules(object obj)
        {
            if (obj is null)
            {
                return;
            }

            var properties = obj.GetType().GetProperties();
            // Every public property is scanned. Calling MapRules again for the same object type
            // appends its attributes a second time.
            foreach (var property in properties)
            {
                AddRules(property);
            }
        }

        public ValidationResult Validate(object obj, bool runCanExecute = false)
        {
            // Not enabled
            var result = ValidationResult.Successful;
            if (!Enabled)
            {
                return result;
            }

            // Only properties carrying a RuleAttribute are checked here. Rules added through
            // AddRule for a property without one are skipped.
            var properties = obj.GetType().GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(RuleAttribute), true)).ToList();
            foreach (var property in properties)
            {
                // With errors
                var res = Validate(property, obj, false);
                // Every property is validated even after a failure, so each property's state is
                // refreshed, and the value returned is the result of the last failing property.
                // Per-property calls pass false so that CanExecute is raised at most once, below.
                if (res != ValidationResult.Successful)
                {
                    result = res;
                }
            }

            if (runCanExecute)
            {
                (obj as IValidationModel)?.RaiseCanExecuteChanged();
            }

            return result;
        }

        public ValidationResult Validate(PropertyInfo property, object obj, bool runCanExecute = true)
        {
            // Not enabled
            if (!Enabled)
            {
                return ValidationResult.Successful;
            }

            var rules = GetRules(property.Name);

            // Rules
            var group = rules.FirstOrDefault(x => !string.IsNullOrEmpty(x.RuleGroup))?.RuleGroup;
            // The group comes from the first rule that names one. Each rule reads the property
            // value afresh and overwrites the property's state.
            foreach (var rule in rules)
            {
                var result = rule.Validate(obj, property.GetValue(obj, null));
                AddState(property.Name, result, rule.ErrorMessage, obj as IValidationModel, runCanExecute);
                // Stops at the first failure. For example, with a required rule followed by a
                // length rule and an empty value, only the required message is stored and the
                // length rule never runs.
                if (result != ValidationResult.Successful)
                {
                    // The group notification is scheduled on both the failure and the success
                    // paths, so a group can also be reported as clear.
                    GenerateGroupStateChanged(group);
                    return result;
                }
            }

            GenerateGroupStateChanged(group);
            return ValidationResult.Successful;
        }

        public void RaiseErrorsChanged(object obj)
        {
            // Each attributed property is reported whether or not its state changed.
            if (obj is not IValidationModel validationModel)
            {
                return;
            }

            var properties = obj.GetType().GetProperties().Where(prop => Attribute.IsDefined(prop, typeof(RuleAttribute), true)).ToList();
            foreach (var property in properties)
            {
                validationModel.OnErrorChanged(property.Name);
            }
        }

        /// <summary>
        /// A property that was never validated counts as having no error.
        /// </summary>
        public bool CheckErrors(params Expression<Func<object>>[] properties)
        {
            if (!Enabled)
            {
                return false;
            }

            foreach (var property in properties)
            {
                var propertyInfo = property.ExtractProperty();
                var propertyName = propertyInfo.Name;
                if (_state.TryGetValue(propertyName, out var state))
                {
                    if (!state.State)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Afterwards the property is treated as never validated until Validate runs on it again.
        /// </summary>
        public void RemoveErrors(string property) => _state.Remove(property);

        public void SetLocalValidationError(string error)
        {
            // A null or empty message clears the local error. Any other message replaces it and
            // makes HasErrors true.
            if (string.IsNullOrEmpty(error))
            {
                _state.Remove(LocalValidationErrorKey);
                return;
            }

            _state[LocalValidationErrorKey] = new ValidationState {State = false, Error = error};
        }

        public bool CheckErrors(params string[] properties)
        {
            if (!Enabled)
            {
                return false;
            }

            foreach (var property in properties)
            {
                if (_state.TryGetValue(property, out var state))
                {
                    if (!state.State)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void Dispose()
        {
            // Clears rules and results only; Enabled and the per-group debouncers are left
            // unchanged.
            _validationRules.Clear();
            _state.Clear();
        }

        public void AddRule<TP>(Expression<Func<TP>> expression, IValidationRule rule)
        {
            var member = expression.ExtractProperty();
            AddRule(member.Name, rule);
        }

        private void AddState(string property, ValidationResult result, string error, IValidationModel vm, bool runCanExecute = true)
        {
            // When an existing entry is updated, a pass clears its message. A new entry keeps the
            // given message, but State alone decides whether that message is reported.
            var state = result == ValidationResult.Successful;
            if (_state.TryGetValue(property, out var valState))
            {
                valState.State = state;
                valState.Error = state ? null : error;
            }
            else
            {
                _state.Add(property, new ValidationState {State = result == ValidationResult.Successful, Error = error});
            }

            // When runCanExecute is true, CanExecute is raised once for every rule evaluated.
            if (runCanExecute && vm is not null)
            {
                vm.RaiseCanExecuteChanged();
            }
        }

        private void SetEnabled(bool value)
        {
            _enabled = value;
            if (!_enabled)
            {
                // Rules are kept, so after re-enabling, a new Validate pass is needed to rebuild
                // the results.
                _state.Clear();
            }
        }

        private void GenerateGroupStateChanged(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return;
            }

            if (!_debouncers.TryGetValue(groupName, out var debouncer))
            {
                debouncer = new Debouncer();
                _debouncers.TryAdd(groupName, debouncer);
            }

            debouncer.Debounce(_groupValidationDebounceInterval, () =>
            {
                // The group's errors are computed when the callback runs, not when it is
                // scheduled.
                var groupHasErrors = HasGroupErrors(groupName);
                GroupHasErrorsStateChanged?.Raise(this, new GenericEventArgs<KeyValuePair<string, bool>>(new KeyValuePair<string, bool>(groupName, groupHasErrors)));
            });
        }
    }
}
