/*
 * Declares small contracts used across the library: a type accessor, exception logging metadata, a
 * runnable task, a refreshable source exposing a collection, and string serialization. It also
 * declares dictionaries that carry extra parameters, where IymwDictionary extends
 * IymwDictionary_Core with a list type.
 */
using System;
using System.Collections.Generic;

namespace xCore
{

    public interface ITypeCache
    {
        Type InstanceType { get; }
    }

    public interface IExceptionMetadata
    {
        string AdditionalTextToLog { get; }
        bool IsInfoLogLevel { get; }
        bool IsExposable { get; }
    }

    public interface ITask
    {
        void DoTask();
    }

    public interface IUpdatableCollectionDataSource<T>
    {
        string Value { get; }
        void UpdateSource();
        ICollection<T> ToCollection();
    }

    public interface ISerializable
    {
        string Serialize();
        void Deserialize(string data);
    }

    public interface IymwDictionary : IymwDictionary_Core
    {
        solvodexDictionary.EnumListTypes ListType { get; set; }
    }

    public interface IymwDictionary_Core
    {
        solvodexDictionary AdditionalParameters { get; set; }
    }
}
