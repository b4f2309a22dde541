/*
 * Contract for a synchronous command that also keeps an obsolete async form.
 */
using System;
using System.Threading.Tasks;

namespace OMS.Managers.Core
{
	public interface ICommand<in TModel, TResult>
	{
		TResult Execute(TModel model);
		[Obsolete] Task<TResult> ExecuteAsync(TModel model);
	}
}
