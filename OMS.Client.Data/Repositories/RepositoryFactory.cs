/*
 * Resolves one to ten services from a Simple Injector scope and returns them together with that
 * scope, so the caller can end their lifetime in one step. Each CreateInstance overload uses the
 * scope it is given, or else begins a new async scope on the container that IocContainerProvider
 * currently exposes, and then resolves its type arguments in order within that one scope. The
 * RepositoryFactoryResult classes form an inheritance chain in which each arity adds one InstanceN
 * property to the one before. As a result, every result carries Scope and the Dispose that ends
 * it. CreateSimpleInstance follows the same scope rule but returns only the instance.
 */
using MireDex.Common.IoC;
using SimpleInjector;
using System;
using OMS.Client.Data.Repositories.Interfaces;
using SimpleInjector.Lifestyles;

namespace OMS.Client.Data.Repositories;

/// <summary>
/// The class has no fields of its own. The only state its methods share is the container reached
/// through IocContainerProvider.Instance and the ambient scope that BeginScope sets for the current
/// async flow.
/// </summary>
public class RepositoryFactory : IRepositoryFactory
{
    /// <summary>
    /// Returns only the instance. When scope is null, the scope begun on the next line is not
    /// handed back, so to decide when the scoped dependencies of T end, pass a scope in and dispose
    /// it yourself.
    /// </summary>
    public T CreateSimpleInstance<T>(Scope? scope = null) where T : class
    {
        // The ??= begins a scope only when none was supplied. Simple Injector makes a newly begun
        // async scope the active one for the current async flow.
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        return scope.GetInstance<T>();
    }

    /// <summary>
    /// This single-type form shows the pattern that every larger overload repeats: use or begin the
    /// scope, store it on the result, resolve each type argument in turn, and return the result.
    /// </summary>
    public RepositoryFactoryResult<T1> CreateInstance<T1>(Scope? scope = null) where T1 : class
    {
        var result = new RepositoryFactoryResult<T1>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        // Scope is stored even when the caller supplied it, so disposing the result also disposes
        // the caller's scope. If one scope is shared across several CreateInstance calls, the
        // first Dispose ends it for all of them.
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        return result;
    }

    /// <summary>
    /// Both instances come from the same scope, so a dependency registered as scoped is created
    /// once and shared by Instance and Instance2. For example, two repositories that both need one
    /// scoped service receive the same object.
    /// </summary>
    public RepositoryFactoryResult<T1, T2> CreateInstance<T1, T2>(Scope? scope = null) where T1 : class where T2 : class
    {
        var result = new RepositoryFactoryResult<T1, T2>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        // T1 is resolved before T2. If resolving T2 throws, the method exits before returning, so
        // the result and its Scope never reach the caller.
        result.Instance2 = scope.GetInstance<T2>();
        return result;
    }

    public RepositoryFactoryResult<T1, T2, T3> CreateInstance<T1, T2, T3>(Scope? scope = null) where T1 : class where T2 : class where T3 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        return result;
    }

    public RepositoryFactoryResult<T1, T2, T3, T4> CreateInstance<T1, T2, T3, T4>(Scope? scope = null) where T1 : class
        where T2 : class where T3 : class where T4 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3, T4>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        result.Instance4 = scope.GetInstance<T4>();
        return result;
    }

    /// <summary>
    /// These are the same steps with five types. The overloads differ only in how many GetInstance
    /// calls run and which result subclass is created.
    /// </summary>
    public RepositoryFactoryResult<T1, T2, T3, T4, T5> CreateInstance<T1, T2, T3, T4, T5>(Scope? scope = null)
        where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3, T4, T5>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        result.Instance4 = scope.GetInstance<T4>();
        result.Instance5 = scope.GetInstance<T5>();
        return result;
    }

    public RepositoryFactoryResult<T1, T2, T3, T4, T5, T6> CreateInstance<T1, T2, T3, T4, T5, T6>(Scope? scope = null)
        where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3, T4, T5, T6>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        result.Instance4 = scope.GetInstance<T4>();
        result.Instance5 = scope.GetInstance<T5>();
        result.Instance6 = scope.GetInstance<T6>();
        return result;
    }

    public RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7> CreateInstance<T1, T2, T3, T4, T5, T6, T7>(
        Scope? scope = null)
        where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where
        T7 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        result.Instance4 = scope.GetInstance<T4>();
        result.Instance5 = scope.GetInstance<T5>();
        result.Instance6 = scope.GetInstance<T6>();
        result.Instance7 = scope.GetInstance<T7>();
        return result;
    }

    public RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8> CreateInstance<T1, T2, T3, T4, T5, T6, T7, T8>(
        Scope? scope = null
    ) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where
        T7 : class where T8 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        result.Instance4 = scope.GetInstance<T4>();
        result.Instance5 = scope.GetInstance<T5>();
        result.Instance6 = scope.GetInstance<T6>();
        result.Instance7 = scope.GetInstance<T7>();
        result.Instance8 = scope.GetInstance<T8>();
        return result;
    }

    public RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9> CreateInstance<T1, T2, T3, T4, T5, T6, T7, T8,
        T9>(Scope? scope = null) where T1 : class
        where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where T7 : class where
        T8 : class where T9 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        result.Instance4 = scope.GetInstance<T4>();
        result.Instance5 = scope.GetInstance<T5>();
        result.Instance6 = scope.GetInstance<T6>();
        result.Instance7 = scope.GetInstance<T7>();
        result.Instance8 = scope.GetInstance<T8>();
        result.Instance9 = scope.GetInstance<T9>();
        return result;
    }

    /// <summary>
    /// Ten types is the largest count offered here. Resolving more at once needs both a new
    /// overload and a new result subclass that extend the chain.
    /// </summary>
    public RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> CreateInstance<T1, T2, T3, T4, T5, T6, T7,
        T8, T9, T10>(Scope? scope = null
    ) where T1 : class where T2 : class where T3 : class where T4 : class where T5 : class where T6 : class where
        T7 : class where T8 : class where T9 : class where T10 : class
    {
        var result = new RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>();
        scope ??= AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer);
        result.Scope = scope;
        result.Instance = scope.GetInstance<T1>();
        result.Instance2 = scope.GetInstance<T2>();
        result.Instance3 = scope.GetInstance<T3>();
        result.Instance4 = scope.GetInstance<T4>();
        result.Instance5 = scope.GetInstance<T5>();
        result.Instance6 = scope.GetInstance<T6>();
        result.Instance7 = scope.GetInstance<T7>();
        result.Instance8 = scope.GetInstance<T8>();
        result.Instance9 = scope.GetInstance<T9>();
        result.Instance10 = scope.GetInstance<T10>();
        return result;
    }
}

/// <summary>
/// This is the base of the result chain and the only class that owns Scope and Dispose. Every
/// larger RepositoryFactoryResult derives from it, so any of them can be used in a using statement.
/// </summary>
public class RepositoryFactoryResult<T> : IDisposable
    where T : class
{
    /// <summary>
    /// The null! initializer only satisfies nullable checks. CreateInstance always sets Scope, but
    /// an object built directly with new keeps null here until something assigns it.
    /// </summary>
    public Scope Scope { get; set; } = null!;
    public T Instance { get; set; } = null!;

    /// <summary>
    /// The null-conditional call turns Dispose into a no-op when Scope was never set. Ending the
    /// scope makes Simple Injector dispose the disposable scoped instances it created within that
    /// scope.
    /// </summary>
    public void Dispose() => Scope?.Dispose();
}

/// <summary>
/// Adds Instance2 on top of the single-type result. Each later class repeats this for one more type
/// argument, so the five-type result exposes Instance through Instance5.
/// </summary>
public class RepositoryFactoryResult<T1, T2> : RepositoryFactoryResult<T1>
    where T1 : class
    where T2 : class
{
    public T2 Instance2 { get; set; } = null!;
}

public class RepositoryFactoryResult<T1, T2, T3> : RepositoryFactoryResult<T1, T2>
    where T1 : class
    where T2 : class
    where T3 : class
{
    public T3 Instance3 { get; set; } = null!;
}

public class RepositoryFactoryResult<T1, T2, T3, T4> : RepositoryFactoryResult<T1, T2, T3>
    where T1 : class
    where T2 : class
    where T3 : class
    where T4 : class
{
    public T4 Instance4 { get; set; } = null!;
}

public class RepositoryFactoryResult<T1, T2, T3, T4, T5> : RepositoryFactoryResult<T1, T2, T3, T4>
    where T1 : class
    where T2 : class
    where T3 : class
    where T4 : class
    where T5 : class
{
    public T5 Instance5 { get; set; } = null!;
}

public class RepositoryFactoryResult<T1, T2, T3, T4, T5, T6> : RepositoryFactoryResult<T1, T2, T3, T4, T5>
    where T1 : class
    where T2 : class
    where T3 : class
    where T4 : class
    where T5 : class
    where T6 : class
{
    public T6 Instance6 { get; set; } = null!;
}

public class RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7> : RepositoryFactoryResult<T1, T2, T3, T4, T5, T6>
    where T1 : class
    where T2 : class
    where T3 : class
    where T4 : class
    where T5 : class
    where T6 : class
    where T7 : class
{
    public T7 Instance7 { get; set; } = null!;
}

public class RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8> :
    RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7>
    where T1 : class
    where T2 : class
    where T3 : class
    where T4 : class
    where T5 : class
    where T6 : class
    where T7 : class
    where T8 : class
{
    public T8 Instance8 { get; set; } = null!;
}

public class RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9> :
    RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8>
    where T1 : class
    where T2 : class
    where T3 : class
    where T4 : class
    where T5 : class
    where T6 : class
    where T7 : class
    where T8 : class
    where T9 : class
{
    public T9 Instance9 { get; set; } = null!;
}

/// <summary>
/// This is the last link of the chain. Through inheritance it holds Scope, Instance, and Instance2
/// through Instance10, all filled by the ten-type CreateInstance overload.
/// </summary>
public class RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> :
    RepositoryFactoryResult<T1, T2, T3, T4, T5, T6, T7, T8, T9>
    where T1 : class
    where T2 : class
    where T3 : class
    where T4 : class
    where T5 : class
    where T6 : class
    where T7 : class
    where T8 : class
    where T9 : class
    where T10 : class
{
    public T10 Instance10 { get; set; } = null!;
}
