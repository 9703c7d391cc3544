using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Garretor.CIM.Tests;

/// <summary>
/// 本机 127.0.0.1 上的真实 FTP 服务器（Debian 的 python3-pyftpdlib），端口与根目录由测试选取，测试结束即停止
/// </summary>
public sealed class FtpServerFixture : IDisposable
{
    public const string User = "cim";
    public const string Password = "secret";

    private readonly Process _process;

    public int Port { get; }

    public string Root { get; } = TestProgram.NewTempDirectory();

    public FtpServerFixture()
    {
        Port = FreePort();
        _process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            $"-m pyftpdlib -i 127.0.0.1 -p {Port} -w -u {User} -P {Password} -d {Root}")
        {
            RedirectStandardError = true,
            RedirectStandardOutput = true
        })!;
        // Both redirected streams are read asynchronously so the child cannot block on a full
        // pipe.
        _process.BeginErrorReadLine();
        _process.BeginOutputReadLine();
        if (!TestProgram.WaitUntil(() => _process.HasExited || Accepts(Port)) || _process.HasExited)
        {
            throw new InvalidOperationException("the FTP server did not start: is python3-pyftpdlib installed?");
        }
    }

    /// <summary>
    /// 取一个当前无人监听的端口
    /// </summary>
    public static int FreePort()
    {
        // Port 0 lets the system pick an unused port, which is read back before the listener
        // stops.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static bool Accepts(int port)
    {
        try
        {
            // A completed connection means something is listening; a refused one arrives as
            // SocketException.
            using var client = new TcpClient();
            client.Connect(IPAddress.Loopback, port);
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        _process.Kill(true);
        _process.WaitForExit();
        _process.Dispose();
        Directory.Delete(Root, true);
    }
}
