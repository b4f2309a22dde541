/*
 * Declares how repositories are created, optionally within a SimpleInjector Scope.
 * CreateSimpleInstance returns one repository directly. The CreateInstance overloads, which take
 * from one to ten type parameters, wrap the requested repositories in a RepositoryFactoryResult
 * with the same number of type parameters. Every type parameter must be a reference type.
 */
using OMS.Client.Data.Entities;
using SimpleInjector;

namespace OMS.Client.Data.Repositories.Interfaces;

public interface IRepositoryFactory
{
    /// <summary>
    /// Factory for instantiate simple instance of repository
    /// </summary>
    T CreateSimpleInstance<T>(Scope scope = null) where T : class;

    /// <summary>
    /// Scope defaults to null, so a caller that passes nothing leaves the choice of scope to the
    /// implementation.
    /// </summary>
    RepositoryFactoryResult<T> CreateInstance<T>(Scope scope = null) where T : class;

    /// <summary>
    /// Lets one call obtain several repositories together. For example,
    /// CreateInstance&lt;ICustomerRepository, ISaleOrderRepository&gt;() returns a
    /// RepositoryFactoryResult&lt;ICustomerRepository, ISaleOrderRepository&gt;.
    /// </summary>
    RepositoryFactoryResult<T1, T2> CreateInstance<T1, T2>(Scope scope = null) where T1 : class where T2 : class;

	RepositoryFactoryResult<T1, T2, T3> CreateInstance<T1, T2, T3>(Scope scope = null) where T1 : class where T2 : class where T3 : class;

	RepositoryFactoryResult<T1, T2, T3, T4> CreateInstance<T1, T2, T3, T4>(Scope scope = null) where T1 : class where T2 : class where T3 : class where T4 : class;

	RepositoryFactoryResult<T1, T2, T3, T4, T5> CreateInstance<T1, T2, T3, T4, T5>(Scope scope = null) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class;

	RepositoryFactoryResult<T1, T2, T3, T4, T5, T6> CreateInstance<T1, T2, T3, T4, T5, T6>(Scope scope = null) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class;

	RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7> CreateInstance<T1, T2, T3, T4, T5, T6, T7>(Scope scope = null) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class;

	RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8> CreateInstance<T1, T2, T3, T4, T5, T6, T7, T8>(Scope scope = null) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class where T8 : class;

	RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9> CreateInstance<T1, T2, T3, T4, T5, T6, T7, T8, T9>(Scope scope = null) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class where T8 : class where T9 : class;

	/// <summary>
	/// Ten is the largest number of type parameters declared, so more repositories need a second
	/// call.
	/// </summary>
	RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> CreateInstance<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(Scope scope = null) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class where T8 : class where T9 : class where T10 : class;
}
