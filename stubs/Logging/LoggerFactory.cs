// Stand-in for the maker's Garretor.Logging package: the process-wide logger factory. By default
// its loggers write the level and the message to standard error.
using Microsoft.Extensions.Logging;

namespace Garretor.Logging;

/// <summary>
/// 全局日志工厂
/// </summary>
public static class LoggerFactory
{
    public static ILoggerFactory Instance { get; set; } = new StandardErrorLoggerFactory();

    private class StandardErrorLoggerFactory : ILoggerFactory, ILogger
    {
        public ILogger CreateLogger(string categoryName) => this;

        public void AddProvider(ILoggerProvider provider)
        {
        }

        public void Dispose()
        {
        }

        public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            Console.Error.WriteLine($"{logLevel}: {formatter(state, exception)}");
        }
    }
}
