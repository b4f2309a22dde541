/*
 * Contracts for awaitable commands, with and without an input model.
 */
using System.Threading.Tasks;

namespace OMS.Managers.Core
{
	public interface IAsyncCommand<in TModel, TResult>
	{
		Task<TResult> ExecuteAsync(TModel model);
	}

	public interface IAsyncCommand<TResult>
	{
		Task<TResult> ExecuteAsync();
	}
}
