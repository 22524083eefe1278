using System;

/// <summary>
/// Holds one instance per closed type T, built by Activator.CreateInstance when the type is first
/// used, so T needs a public parameterless constructor or the first access throws.
/// </summary>
public class Singleton<T>
{
    protected static readonly T ms_instance = Activator.CreateInstance<T>();

    public static T instance
    {
        get
        {
            return ms_instance;
        }
    }
}
