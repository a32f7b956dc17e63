using System;
using System.Collections.Generic;
using LocalModels;

/// <summary>
/// Holds one data module of each type, made on first request, and the table models they read.
/// </summary>
public static class DataModuleManger
{
    internal static readonly LocalModelManager Models = new LocalModelManager();

    private static readonly Dictionary<Type, object> dicModule = new Dictionary<Type, object>();

    public static T GetDataModule<T>() where T : class, new()
    {
        object module;
        if (!dicModule.TryGetValue(typeof(T), out module))
        {
            module = new T();
            dicModule[typeof(T)] = module;
        }
        return (T)module;
    }
}

/// <summary>
/// Language table module; GameTool keeps a reference slot for it.
/// </summary>
public class LanguageDataModule
{
}
