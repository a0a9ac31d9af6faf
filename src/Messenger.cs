/*
 * Keeps one multicast delegate of handlers per message name. Adding combines a handler into it,
 * removing subtracts one, and a broadcast invokes the handlers in the order they were added.
 * Messenger<T> keeps a separate table for each argument type, so a name broadcast with one type
 * never reaches handlers registered for another type or for no argument.
 */
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);

/// <summary>
/// Named messages between scripts. A broadcast with no listener does nothing.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, Callback> listeners = new Dictionary<string, Callback>();

    public static void AddListener(string message, Callback handler)
    {
        listeners.TryGetValue(message, out Callback current);
        // A missing key yields null, and null plus the handler is just the handler; adding the
        // same handler twice makes it run twice.
        listeners[message] = current + handler;
    }

    public static void RemoveListener(string message, Callback handler)
    {
        if (listeners.TryGetValue(message, out Callback current))
        {
            // Delegate subtraction drops the last matching handler; removing the only one leaves a
            // null entry, which Broadcast skips.
            listeners[message] = current - handler;
        }
    }

    public static void Broadcast(string message)
    {
        if (listeners.TryGetValue(message, out Callback current) && current != null)
        {
            current();
        }
    }
}

public static class Messenger<T>
{
    private static readonly Dictionary<string, Callback<T>> listeners = new Dictionary<string, Callback<T>>();

    public static void AddListener(string message, Callback<T> handler)
    {
        listeners.TryGetValue(message, out Callback<T> current);
        listeners[message] = current + handler;
    }

    public static void RemoveListener(string message, Callback<T> handler)
    {
        if (listeners.TryGetValue(message, out Callback<T> current))
        {
            listeners[message] = current - handler;
        }
    }

    public static void Broadcast(string message, T arg1)
    {
        if (listeners.TryGetValue(message, out Callback<T> current) && current != null)
        {
            current(arg1);
        }
    }
}
