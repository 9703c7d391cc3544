/*
 * Publish/subscribe contract keyed by a message string and a sender type, with or without a typed
 * argument. Subscribers may pass a source to filter on one sender instance, and Unsubscribe takes
 * the same type parameters and message used to subscribe.
 */
using System;

namespace Garretor.CIM.Broadcast;
public interface IMessagingCenter
{
    void Send<TSender, TArgs>(TSender sender, string message, TArgs args)
        where TSender : class;

    void Send<TSender>(TSender sender, string message)
        where TSender : class;

    void Subscribe<TSender, TArgs>(object? subscriber, string message, Action<TSender, TArgs> callback, TSender? source = null)
        where TSender : class;

    void Subscribe<TSender>(object? subscriber, string message, Action<TSender> callback, TSender? source = null)
        where TSender : class;

    void Unsubscribe<TSender, TArgs>(object subscriber, string message)
        where TSender : class;

    void Unsubscribe<TSender>(object subscriber, string message)
        where TSender : class;
}
