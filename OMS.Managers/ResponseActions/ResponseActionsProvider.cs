/*
 * Registers response actions under a parameter type, then runs those actions in the order they
 * were added, each one only if its typed form accepts the parameter. An action runs only if
 * AddAction came before Invoke. The same action added twice runs twice.
 */
using System;
using System.Collections.Generic;

namespace OMS.Managers.ResponseActions
{
    public class ResponseActionsProvider
    {
        private readonly Dictionary<Type, IList<ResponseActionBase>> _actions;

        public ResponseActionsProvider()
        {
            _actions = new Dictionary<Type, IList<ResponseActionBase>>();
        }

        public void AddAction<TParam>(ResponseActionBase action) where TParam : class
        {
            Type type = typeof(TParam);

            if (!_actions.ContainsKey(type))
            {
                _actions.Add(type, new List<ResponseActionBase>());
            }

            _actions[type].Add(action);
        }

        public void Invoke<TParam>(TParam param) where TParam : class
        {
            if (param == null)
            {
                return;
            }

            Type type = typeof(TParam);

            if (!_actions.ContainsKey(type))
            {
                return;
            }

            foreach (ResponseActionBase action in _actions[type])
            {
                // Actions are stored untyped, so an action that was added under TParam but built
                // for another parameter type fails this check and is skipped without error.
                if (action is ResponseActionBase<TParam> genericAction && genericAction.CanInvoke(param))
                {
                    genericAction.Invoke(param);
                }
            }
        }
    }
}
