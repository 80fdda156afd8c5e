/*
 * Thin static wrappers over Unity's Debug logging, with overloads that prefix the message with a
 * GameObject or Type in brackets.
 */
using System;
using UnityEngine;

public static class Printer
{
    public static void Info(object thing)
    {
        Debug.Log(thing);
    }

    public static void Debugg(object thing)
    {
        Debug.Log(thing);
    }

    public static void Info(GameObject gameObject, object thing)
    {
        // A null GameObject gives an empty name in the prefix.
        Debug.Log($"[{(gameObject != null ? gameObject.name : null)}]: {thing}");
    }

    public static void Info(Type type, object thing)
    {
        Debug.Log($"[{type}]: {thing}");
    }


    public static void Warning(object thing)
    {
        Debug.LogWarning(thing);
    }

    /// <summary>
    /// Declared as an extension method, so any value can log itself as an error with value.Error().
    /// </summary>
    public static void Error(this object thing)
    {
        Debug.LogError(thing);
    }

    public static void Warning(GameObject gameObject, object thing)
    {
        Warning($"[{gameObject}]: {thing}");
    }


    public static void Warning(Type type, object thing)
    {
        Debug.LogWarning($"[{type}]: {thing}");
    }

}
