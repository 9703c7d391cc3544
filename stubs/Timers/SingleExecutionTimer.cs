// Stand-in for the maker's single-execution timer, kept in System.Timers where the library looks
// for it: Elapsed is raised every Interval ms, and the next tick is armed only after the handler
// returns, so two ticks never overlap.
namespace System.Timers;

public interface ISingleExecutionTimer
{
    event ElapsedEventHandler Elapsed;

    bool Enabled { get; set; }

    void Start();

    /// <summary>
    /// 仅首次触发延迟 dueTime 毫秒
    /// </summary>
    void Start(int dueTime);

    void Stop();
}

public class SingleExecutionTimer : ISingleExecutionTimer, IDisposable
{
    private readonly int _interval;
    private readonly System.Threading.Timer _timer;
    private readonly object _tickLock = new object();
    private volatile bool _enabled;

    public event ElapsedEventHandler Elapsed;

    public SingleExecutionTimer(int interval)
    {
        _interval = interval;
        _timer = new System.Threading.Timer(Tick);
    }

    public bool Enabled
    {
        get => _enabled;
        set
        {
            if (value) Start(); else Stop();
        }
    }

    public void Start() => Start(_interval);

    public void Start(int dueTime)
    {
        _enabled = true;
        _timer.Change(dueTime, Threading.Timeout.Infinite);
    }

    public void Stop()
    {
        _enabled = false;
        _timer.Change(Threading.Timeout.Infinite, Threading.Timeout.Infinite);
    }

    private void Tick(object state)
    {
        // 上一次处理尚未返回时跳过，由它在返回后重新计时
        if (!Threading.Monitor.TryEnter(_tickLock)) return;
        try
        {
            if (!_enabled) return;
            try
            {
                Elapsed?.Invoke(this, new ElapsedEventArgs(DateTime.Now));
            }
            catch
            {
                // 与 System.Timers.Timer 相同，处理程序的异常不会终止进程
            }
            if (_enabled) _timer.Change(_interval, Threading.Timeout.Infinite);
        }
        finally
        {
            Threading.Monitor.Exit(_tickLock);
        }
    }

    public void Dispose()
    {
        Stop();
        _timer.Dispose();
    }
}
