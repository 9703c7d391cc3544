/*
 * Defines the host-side types the library tests are driven with. These are a file type enum with a
 * handler that maps each value to an extension, a job record, an accessor that answers from plain
 * fields and records each callback as text, and helpers for temp folders and bounded polling. A
 * logger factory that is also its own logger collects every log entry into a list the test passes
 * in. Other threads may read that list through its lock.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Garretor.CIM.DFS.Ruler.File;
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.Dispensers;
using Microsoft.Extensions.Logging;

// 测试共用静态单例（仓储、消息中心、语言、入口程序集），不并行运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garretor.CIM.Tests;

/// <summary>
/// 扮演调用本库的程序：文件类型枚举及其后缀描述器
/// </summary>
public enum TestFileType
{
    Data,
    Image,
    Dummy,
    Mark
}

public class TestFileTypeHandler : IFileExtensionDescripHandler<TestFileType>
{
    /// <summary>
    /// Builds a new descriptor on every call; Mark has no arm of its own and falls to the default
    /// "_OK" suffix, as would any value outside the enum.
    /// </summary>
    public IFileExtensionDescrip<TestFileType> Find(TestFileType fileExtension) =>
        new FileExtensionDescrip<TestFileType>(fileExtension, fileExtension switch
        {
            TestFileType.Data => ".csv",
            TestFileType.Image => ".png",
            TestFileType.Dummy => ".dmy",
            _ => "_OK"
        });
}

/// <summary>
/// 扮演调用本库的程序：工单数据
/// </summary>
public record TestJob : IBaseJobData
{
    public string JobID { get; set; }
}

/// <summary>
/// 扮演调用本库的程序：机台存取器，记录收到的调用
/// </summary>
public class TestAccessor : IDispenserAccessorBase<TestJob>
{
    /// <summary>
    /// volatile so a read on another thread sees the test's latest write without extra locking.
    /// </summary>
    public volatile bool OperationMode;
    public UnitInfo<TestJob>[] Units = Array.Empty<UnitInfo<TestJob>>();
    /// <summary>
    /// A concurrent queue keeps callbacks from other threads in arrival order; tests compare its
    /// texts, e.g. "alarm J1" or "T1 " plus the event name.
    /// </summary>
    public readonly ConcurrentQueue<string> Calls = new();

    public bool GetOperationMode() => OperationMode;
    public string GetCurrentOperatorId() => "OP01";
    public void WorkLayoutDataOnlyAlarm(JobDataInfo<TestJob> jobDataInfo) => Calls.Enqueue("alarm " + jobDataInfo.JobData.JobID);
    public void SignalForceOutput(bool On) => Calls.Enqueue("force " + On);
    public void UpStreamSignalForceClear() => Calls.Enqueue("clear upstream");
    public void DownStreamSignalForceClear() => Calls.Enqueue("clear downstream");
    public void T1TimeOut(string EventName) => Calls.Enqueue("T1 " + EventName);
    public void T2TimeOut(string EventName) => Calls.Enqueue("T2 " + EventName);
    public UnitInfo<TestJob>[] GetCurrentUnitInfos() => Units;
    /// <summary>
    /// Returns its argument unchanged, and the Set and Move members below report success without
    /// storing anything.
    /// </summary>
    public JobDataInfo<TestJob> GetJobDataInfo(JobDataInfo<TestJob> jobDataInfo) => jobDataInfo;
    public bool SetJobDataInfo(JobDataInfo<TestJob> jobDataInfo) => true;
    public bool MoveJobDataInfo(JobDataInfo<TestJob> primaryJobDataInfo, JobDataInfo<TestJob> targetJobDataInfo) => true;
}

public static class TestProgram
{
    /// <summary>
    /// 让 AssemblyUtils 在本测试程序集中寻找描述器
    /// </summary>
    public static void PlayEntryAssembly() => Assembly.SetEntryAssembly(typeof(TestProgram).Assembly);

    public static string NewTempDirectory()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each call gets a fresh folder;
        // nothing here deletes it.
        var dir = Path.Combine(Path.GetTempPath(), "garretor-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// 等待条件成立（定时器驱动的作业），最多 5 秒
    /// </summary>
    public static bool WaitUntil(Func<bool> condition)
    {
        // The condition is checked before the deadline, so one already true returns at once;
        // otherwise it is polled every 10 ms and false comes back once 5 s have passed.
        var deadline = DateTime.Now.AddSeconds(5);
        while (!condition())
        {
            if (DateTime.Now > deadline) return false;
            Thread.Sleep(10);
        }
        return true;
    }
}

/// <summary>
/// 记录日志条目的日志工厂
/// </summary>
internal class RecordingLoggerFactory : ILoggerFactory, ILogger
{
    /// <summary>
    /// The caller's list, shared with the test; the list itself is the lock object.
    /// </summary>
    private readonly List<(LogLevel, string)> _entries;

    public RecordingLoggerFactory(List<(LogLevel, string)> entries) => _entries = entries;

    /// <summary>
    /// Every category gets this same instance, so all loggers write into one list.
    /// </summary>
    public ILogger CreateLogger(string categoryName) => this;

    public void AddProvider(ILoggerProvider provider)
    {
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Scopes are not tracked, and IsEnabled below lets every level through.
    /// </summary>
    public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        // The message is rendered here with the given formatter, so only the final text and the
        // level are kept.
        lock (_entries) _entries.Add((logLevel, formatter(state, exception)));
    }

    /// <summary>
    /// 定时器线程也会写日志，读写都在锁内
    /// </summary>
    public T Logged<T>(Func<List<(LogLevel, string)>, T> read)
    {
        // The callback runs inside the lock; a reference to the list that it returns would be read
        // outside the lock.
        lock (_entries) return read(_entries);
    }
}
