/*
 * Adds a dictionary entry by opening an edit dialog preset with the typed name, then returns the
 * model the dialog outputs. Callers must set ViewParams and ShowEditDialogFunc before calling Add.
 */
using System;
using MireDex.Client.Utils;
using OMS.Shared.Common.Models;
using OMS.View.Core.Models;

namespace OMS.Managers.Dictionaries.Base
{
    public class AddNamedDictionaryBaseProvider<TModel> where TModel : IIdModel
    {
        public ViewParams ViewParams { get; set; }
        public Func<DialogResult> ShowEditDialogFunc { get; set; }

        /// <summary>
        /// Both properties are checked here and a NullReferenceException is thrown if either is
        /// missing, so AddInternal overrides can assume they are set.
        /// </summary>
        public TModel Add(string name, Action<TModel> updateListAction = null)
        {
            if (ViewParams == null)
            {
                throw new NullReferenceException("ViewParams");
            }

            if (ShowEditDialogFunc == null)
            {
                throw new NullReferenceException("ShowEditDialogFunc");
            }

            return AddInternal(name, updateListAction);
        }

        protected virtual TModel AddInternal(string name, Action<TModel> updateListAction = null)
        {
            // These keys are written into the shared ViewParams before the dialog runs, replacing
            // any values left by an earlier call.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = true;

            var result = ShowEditDialogFunc();

            // Only an explicit true result yields a model; false or null returns default and skips
            // updateListAction.
            if (result.Result.HasValue)
            {
                if (result.Result.Value)
                {
                    var model = result.GetOutputResult<TModel>();

                    updateListAction?.Invoke(model);

                    return model;
                }
            }

            return default;
        }
    }
}
