/*
 * Shows the errors of a result, with an optional wait callback; returns a bool.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Core.Helpers.Interfaces
{
    public interface IErrorsResultProvider
    {
        bool ShowErrors(IErrorsResult result, Action<bool> wait = null);
    }
}
