/*
 * Turns exceptions into readable text. InnerMessages gives one entry for each inner exception of
 * an AggregateException, or a single entry for any other exception. Each entry follows the
 * InnerException chain to its deepest link and reports that exception's type and message, joined
 * by the separator. InnerAggregateMessage joins the entries with a blank line.
 */
using System;
using System.Collections.Generic;

namespace Garretor.CIM.Extensions;

public static class ExceptionExtensions
{
    /// <summary>
    /// 获取一个异常的内部消息
    /// </summary>
    /// <param name="exp"></param>
    /// <returns></returns>
    public static string InnerAggregateMessage(this Exception exp) => InnerMessages(exp, "\r\n").JoinAsString("\r\n\r\n");

    /// <summary>
    /// 获取异常每一层的消息
    /// </summary>
    /// <param name="exp"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static IReadOnlyList<string> InnerMessages(this Exception exp, string separator)
    {
        var message = new List<string>();

        if (exp is AggregateException aggregateException)
        {
            aggregateException.InnerExceptions?.ForEach(innerException => message.Add(GetInnerMessage(innerException, separator)));
        }
        else
        {
            message.Add(GetInnerMessage(exp, separator));
        }

        return message.AsReadOnly();
    }

    private static string GetInnerMessage(Exception exp, string separator)
    {
        // Only the innermost exception is reported. For example, an exception wrapping an
        // IOException with message "disk" gives "System.IO.IOException" + separator + "disk".
        if (exp.InnerException is null) return string.Join(separator, exp.GetType(), exp.Message);

        return GetInnerMessage(exp.InnerException, separator);
    }
}
