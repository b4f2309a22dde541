/*
 * Synchronous counterpart of the async command base. Execute runs CanExecuteInternal and, when it
 * passes, the abstract ExecuteInternal, and returns default(TResult) when refused. The obsolete
 * async path uses its own hooks, so overriding only the synchronous ones leaves ExecuteAsync
 * returning default.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace OMS.Managers.Core
{
	public abstract class CommandBase<T, TResult> : ICommand<T, TResult>
	{
		public TResult Execute(T model)
		{
			if (!CanExecute(model))
			{
				return default;
			}

			return ExecuteInternal(model);
		}

		[Obsolete]
		public async Task<TResult> ExecuteAsync(T model)
		{
			if (!await CanExecuteAsync(model))
			{
				return default;
			}

			return await ExecuteInternalAsync(model);
		}

		protected bool CanExecute(T model)
		{
			return CanExecuteInternal(model);
		}

		[Obsolete]
		protected Task<bool> CanExecuteAsync(T model)
		{
			return CanExecuteInternalAsync(model);
		}

		protected virtual bool CanExecuteInternal(T model)
		{
			return true;
		}

		protected virtual Task<bool> CanExecuteInternalAsync(T model)
		{
			return Task.FromResult(true);
		}

		/// <summary>
		/// Every subclass must supply this, since it is the only body Execute calls.
		/// </summary>
		protected abstract TResult ExecuteInternal(T viewModel);

		protected virtual Task<TResult> ExecuteInternalAsync(T model)
		{
			return Task.FromResult<TResult>(default);
		}
	}
}
