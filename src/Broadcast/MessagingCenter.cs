/*
 * Routes named messages from senders to callbacks kept in one list for the process. Subscribe
 * appends an entry holding the subscriber, message, sender type, optional argument type, optional
 * source and a callback. Send gathers the matching entries under a lock and calls them after
 * releasing it, and Unsubscribe removes entries by an exact key. An entry matches when the message
 * name is equal and the sender is an instance of the subscribed type. Argument types must both be
 * absent, or the sent type must be assignable to the subscribed one. A given source must be the
 * very same sender object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garretor.CIM.Broadcast;

/// <summary>
/// 消息中心：按消息名把发送者（及参数）广播给订阅者
/// </summary>
public class MessagingCenter : IMessagingCenter
{
    /// <summary>
    /// 订阅记录；ArgsType 为 null 表示不带参数的订阅
    /// </summary>
    private record Subscription(object Subscriber, string Message, Type SenderType, Type ArgsType, object Source, Action<object, object> Callback);

    /// <summary>
    /// The list is guarded by locking on itself; duplicates are allowed, so subscribing twice calls
    /// the callback twice per send.
    /// </summary>
    private readonly List<Subscription> _subscriptions = new();

    public static MessagingCenter Instance { get; } = new MessagingCenter();

    /// <summary>
    /// 以消息中心为发送者发送消息
    /// </summary>
    public static void Send(string message)
    {
        // TSender is inferred as MessagingCenter, so no-argument entries for MessagingCenter,
        // IMessagingCenter or object receive it.
        Instance.Send(Instance, message);
    }

    public void Send<TSender, TArgs>(TSender sender, string message, TArgs args)
        where TSender : class
    {
        // The declared TArgs decides matching, not the runtime type of args, so a null args still
        // counts as an argument send.
        InnerSend(sender, message, typeof(TArgs), args);
    }

    public void Send<TSender>(TSender sender, string message)
        where TSender : class
    {
        InnerSend(sender, message, null, null);
    }

    private void InnerSend(object sender, string message, Type argsType, object args)
    {
        List<Subscription> matches;
        lock (_subscriptions)
        {
            // Example: a Subscribe<object, object> entry matches Send(sender, m, "x") because
            // object is assignable from string, but it never matches Send(sender, m).
            matches = _subscriptions.Where(s => s.Message == message
                                                && s.SenderType.IsInstanceOfType(sender)
                                                && (s.ArgsType == null ? argsType == null : argsType != null && s.ArgsType.IsAssignableFrom(argsType))
                                                && (s.Source == null || ReferenceEquals(s.Source, sender)))
                .ToList();
        }
        // Callbacks run on a snapshot outside the lock, so they may subscribe or unsubscribe; an
        // exception from one callback skips the callbacks after it.
        matches.ForEach(s => s.Callback(sender, args));
    }

    public void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null)
        where TSender : class
    {
        // The typed callback is wrapped in a casting delegate so every entry is invoked the same
        // way.
        Add(new Subscription(subscriber, message, typeof(TSender), typeof(TArgs), source, (sender, args) => callback((TSender)sender, (TArgs)args)));
    }

    public void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null)
        where TSender : class
    {
        Add(new Subscription(subscriber, message, typeof(TSender), null, source, (sender, _) => callback((TSender)sender)));
    }

    private void Add(Subscription subscription)
    {
        lock (_subscriptions)
        {
            _subscriptions.Add(subscription);
        }
    }

    public void Unsubscribe<TSender, TArgs>(object subscriber, string message)
        where TSender : class
    {
        Remove(subscriber, message, typeof(TSender), typeof(TArgs));
    }

    public void Unsubscribe<TSender>(object subscriber, string message)
        where TSender : class
    {
        Remove(subscriber, message, typeof(TSender), null);
    }

    private void Remove(object subscriber, string message, Type senderType, Type argsType)
    {
        lock (_subscriptions)
        {
            // Types are compared exactly here, unlike Send's assignability check, and the source
            // is ignored; every duplicate entry with this key is removed.
            _subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber) && s.Message == message
                                                                                    && s.SenderType == senderType && s.ArgsType == argsType);
        }
    }
}
