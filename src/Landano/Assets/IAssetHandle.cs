/*
 * Contracts for working with Unity assets by key: a resources provider hands out handles, and each
 * handle loads, unloads, instantiates, reports progress and raises events when loaded, unloaded or
 * disposed.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Landano.Assets
{
    public interface IAssetHandle : IDisposable
    {
        event Action<IAssetHandle> Disposed;
        event Action<IAssetHandle> Loaded;
        event Action<IAssetHandle> Unloaded;

        Object Asset { get; }
        bool IsLoaded { get; }
        string Key { get; }
        float Progress { get; }

        Object Instantiate();
        void Load();
        void Unload();
    }

    /// <summary>
    /// The new members hide the base ones, so an implementation must supply both the typed and the
    /// untyped events, Asset and Instantiate.
    /// </summary>
    public interface IAssetHandle<T> : IAssetHandle where T : Object
    {
        new event Action<IAssetHandle<T>> Disposed;
        new event Action<IAssetHandle<T>> Loaded;
        new event Action<IAssetHandle<T>> Unloaded;

        new T Asset { get; }
        Type Type { get; }
        new T Instantiate();
    }

    public interface IAssetHandler
    {
        void Handle(IAssetHandle handle);
    }

    public interface IAssetHandler<T> : IAssetHandler where T : Object
    {
        void Handle(IAssetHandle<T> handle);
    }

    public interface IAssetProcessor
    {
        void Process(Object asset, Object source);
    }

    public interface IAssetResources
    {
        IAssetHandle<T> GetHandle<T>(string key) where T : Object;
        IAssetHandle GetHandle(string key, Type type);
    }
}
