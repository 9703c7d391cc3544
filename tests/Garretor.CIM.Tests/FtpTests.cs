/*
 * Tests the Ftp client and FtpDataTransfer against one real FTP server, shared by every test in
 * the class through FtpServerFixture. Because that server runs on this machine, Remote maps a
 * server path to its file under the fixture root, so results are checked directly on disk. Each
 * test writes its local files into its own temporary directory, which is deleted on dispose. The
 * transfer tests name remote directories and files with the same rules used for local storage. The
 * failure test swaps the global logger factory to count logged errors.
 */
using FluentFTP;
using FtpServer = Garretor.CIM.DFS.DataTransfer.FtpConnector.FtpServer;
using Garretor.CIM.DFS.DataTransfer.FtpConnector;
using Garretor.CIM.DFS.Ruler;
using Garretor.CIM.DFS.Ruler.Directory;
using Garretor.CIM.DFS.Ruler.File;
using Garretor.CIM.DFS.Ruler.File.Implements;
using Garretor.CIM.Remoting.FtpModule;
using Microsoft.Extensions.Logging;

namespace Garretor.CIM.Tests;

public class FtpTests : IClassFixture<FtpServerFixture>, IDisposable
{
    private readonly FtpServerFixture _server;
    private readonly string _local = TestProgram.NewTempDirectory();

    public FtpTests(FtpServerFixture server)
    {
        _server = server;
        TestProgram.PlayEntryAssembly();
    }

    public void Dispose() => Directory.Delete(_local, true);

    private string LocalFile(string name, string content)
    {
        var path = Path.Combine(_local, name);
        File.WriteAllText(path, content);
        return path;
    }

    /// <summary>
    /// Joins the fixture root with the parts: ("LINE1", "EQP", "P001.csv") gives
    /// root/LINE1/EQP/P001.csv.
    /// </summary>
    private string Remote(params string[] parts) => Path.Combine(new[] { _server.Root }.Concat(parts).ToArray());

    private Ftp NewFtp() => new Ftp("127.0.0.1", _server.Port, FtpServerFixture.User, FtpServerFixture.Password);

    [Fact]
    public void Ftp_client_lists_uploads_downloads_and_checks_remote_files()
    {
        using var ftp = NewFtp();
        Assert.True(ftp.Connect());
        // MakeDir creates both levels of "sync/sub" in one call.
        Assert.True(ftp.MakeDir("sync/sub"));
        // Without a name the file keeps its local name. The third argument stores it under another
        // name, so b.txt exists remotely only as "renamed.txt".
        Assert.Equal(FtpStatus.Success, ftp.UploadFile(LocalFile("a.txt", "A"), "sync"));
        Assert.Equal(FtpStatus.Success, ftp.UploadFile(LocalFile("b.txt", "B"), "sync", "renamed.txt"));
        // UploadFiles returns how many files it uploaded, here 2, into a directory that did not
        // exist beforehand.
        Assert.Equal(2, ftp.UploadFiles(new[] { LocalFile("c.txt", "C"), LocalFile("d.txt", "D") }, "sync/many"));

        Assert.Equal(new[] { "a.txt", "renamed.txt" }, ftp.ListDirectory("sync", ListType.File).OrderBy(n => n));
        Assert.Equal(new[] { "many", "sub" }, ftp.ListDirectory("sync", ListType.Directory).OrderBy(n => n));
        // All counts both files and both directories: 4.
        Assert.Equal(4, ftp.ListDirectory("sync", ListType.All).Count);
        Assert.True(ftp.IsFileExists("sync/renamed.txt"));
        Assert.False(ftp.IsFileExists("sync/b.txt"));
        Assert.True(ftp.IsDirExists("sync/sub"));
        Assert.False(ftp.IsDirExists("sync/none"));

        var download = Path.Combine(_local, "down");
        // DownloadFile takes a local directory, creating it when it is missing as "down" is here,
        // and keeps the remote file name inside it.
        Assert.Equal(FtpStatus.Success, ftp.DownloadFile(download, "sync/renamed.txt"));
        Assert.Equal("B", File.ReadAllText(Path.Combine(download, "renamed.txt")));
        Assert.Equal(2, ftp.DownloadFiles(Path.Combine(_local, "many"), new[] { "sync/many/c.txt", "sync/many/d.txt" }));
        Assert.Equal("D", File.ReadAllText(Path.Combine(_local, "many", "d.txt")));

        ftp.DisConnect();
        Assert.False(ftp.IsConnected);
        // Clean is called after the connection is closed.
        ftp.Clean();
    }

    [Fact]
    public async Task Ftp_client_async_methods_do_the_same_work()
    {
        using var ftp = NewFtp();
        Assert.True(await ftp.ConnectAsync());
        Assert.True(await ftp.MakeDirAsync("async/sub"));
        Assert.Equal(FtpStatus.Success, await ftp.UploadFileAsync(LocalFile("a.txt", "E10"), "async"));
        Assert.Equal(FtpStatus.Success, await ftp.UploadFileAsync(LocalFile("b.txt", "B"), "async", "renamed.txt"));
        Assert.Equal(1, await ftp.UploadFilesAsync(new[] { LocalFile("c.txt", "C") }, "async/many"));

        Assert.Equal(new[] { "a.txt", "renamed.txt" }, (await ftp.ListDirectoryAsync("async", ListType.File)).OrderBy(n => n));
        Assert.True(await ftp.IsFileExistsAsync("async/many/c.txt"));
        Assert.True(await ftp.IsDirExistsAsync("async/sub"));

        // 覆盖本地较旧、较短的副本
        Directory.CreateDirectory(Path.Combine(_local, "down"));
        // "F9" is shorter than "E10", so a partial overwrite would show; the full remote content
        // is expected.
        File.WriteAllText(Path.Combine(_local, "down", "a.txt"), "F9");
        Assert.Equal(FtpStatus.Success, await ftp.DownloadFileAsync(Path.Combine(_local, "down"), "async/a.txt"));
        Assert.Equal("E10", File.ReadAllText(Path.Combine(_local, "down", "a.txt")));
        Assert.Equal(1, await ftp.DownloadFilesAsync(Path.Combine(_local, "many"), new[] { "async/many/c.txt" }));
        Assert.True(File.Exists(Path.Combine(_local, "many", "c.txt")));

        await ftp.DisConnectAsync();
        Assert.False(ftp.IsConnected);
    }

    [Fact]
    public async Task Missing_local_file_is_not_uploaded()
    {
        using var ftp = NewFtp();
        var missing = Path.Combine(_local, "missing.txt");
        // A missing local file fails both the sync and async uploads, and no remote directory is
        // made for it.
        Assert.Equal(FtpStatus.Failed, ftp.UploadFile(missing, "missing"));
        Assert.Equal(FtpStatus.Failed, await ftp.UploadFileAsync(missing, "missing", "x.txt"));
        Assert.False(Directory.Exists(Remote("missing")));
    }

    /// <summary>
    /// Adds one level rule per value, using default options.
    /// </summary>
    private static INamingRulerResultExpression DirectoryExpression(params object[] levels)
    {
        var builder = new DirectoryNamingRuleBuilder(new FilePersistOptions());
        foreach (var level in levels)
        {
            builder.AddLevelRule(new LevelNamingRule(new[] { level }));
        }
        return builder.BuildExpression();
    }

    [Fact]
    public async Task Data_transfer_uploads_under_the_named_directory_on_the_configured_port()
    {
        // The port comes from the fixture, so a transfer that ignored the configured port would
        // fail to connect.
        var server = new FtpServer { Ip = "127.0.0.1", Port = _server.Port, UserId = FtpServerFixture.User, Password = FtpServerFixture.Password };
        using var transfer = new FtpDataTransfer(server, new FtpDataTransferOptions());
        var local = LocalFile("P001.csv", "PanelId\nP001");

        // Without a file-name expression the upload keeps the local name, placed under LINE1/EQP.
        var plain = await transfer.UploadAsync(local, DirectoryExpression("LINE1", "EQP"));
        Assert.True(plain.IsSuccess, plain.ErrorMessage);
        Assert.Equal("PanelId\nP001", File.ReadAllText(Remote("LINE1", "EQP", "P001.csv")));

        // Only BuildExpression is used, so the builder's "x" directory, local directory and null
        // encoding play no part; the expression gives "P001_result.csv".
        var fileName = new DataFileBuilder<TestFileType>(DirectoryExpression("x"), TestFileType.Data, new List<string>(), _local, null)
            .AddSectionRule(new SectionNamingRule(new object[] { "P001" }))
            .AddSectionRule(new SectionNamingRule(new object[] { "result" }))
            .BuildExpression();
        var renamed = await transfer.UploadAsync(local, DirectoryExpression("LINE1", "RENAMED"), fileName);
        Assert.True(renamed.IsSuccess, renamed.ErrorMessage);
        Assert.True(File.Exists(Remote("LINE1", "RENAMED", "P001_result.csv")));

        // MakeDirAsync creates nested empty directories.
        Assert.True((await transfer.MakeDirAsync(DirectoryExpression("LINE2", "EMPTY"))).IsSuccess);
        Assert.True(Directory.Exists(Remote("LINE2", "EMPTY")));
    }

    [Fact]
    public async Task Data_transfer_failure_is_returned_and_logged()
    {
        var logged = new List<(LogLevel, string)>();
        var factory = Garretor.Logging.LoggerFactory.Instance;
        // The logger factory is global, so the finally block restores it whatever the assertions
        // do.
        Garretor.Logging.LoggerFactory.Instance = new RecordingLoggerFactory(logged);
        try
        {
            var local = LocalFile("P001.csv", "P001");
            var wrongPassword = new FtpServer { Ip = "127.0.0.1", Port = _server.Port, UserId = FtpServerFixture.User, Password = "wrong" };
            // The port from FreePort has no listener, so the connection is refused.
            var noServer = new FtpServer { Ip = "127.0.0.1", Port = FtpServerFixture.FreePort(), UserId = FtpServerFixture.User, Password = "x" };
            foreach (var server in new[] { wrongPassword, noServer })
            {
                using var transfer = new FtpDataTransfer(server, new FtpDataTransferOptions());
                var result = await transfer.UploadAsync(local, DirectoryExpression("LINE1"));
                Assert.False(result.IsSuccess);
                Assert.False(string.IsNullOrEmpty(result.ErrorMessage));
                // Both a wrong password and an absent server fail the upload and the make-dir
                // alike.
                Assert.False((await transfer.MakeDirAsync(DirectoryExpression("LINE1"))).IsSuccess);
            }

            // 服务器可用而本地文件不存在：Ftp 应答 Failed
            var missing = Path.Combine(_local, "missing.csv");
            using (var transfer = new FtpDataTransfer(new FtpServer { Ip = "127.0.0.1", Port = _server.Port, UserId = FtpServerFixture.User, Password = FtpServerFixture.Password }, new FtpDataTransferOptions()))
            {
                // A missing local file fails even with a working server, with the file's path in
                // the message, whether or not a file-name expression is given.
                foreach (var result in new[] { await transfer.UploadAsync(missing, DirectoryExpression("LINE1")),
                             await transfer.UploadAsync(missing, DirectoryExpression("LINE1"), DirectoryExpression("x")) })
                {
                    Assert.False(result.IsSuccess);
                    Assert.Contains(missing, result.ErrorMessage);
                }
            }
            // Six errors: upload and make-dir for each of the two bad servers, plus the two
            // missing-file uploads.
            Assert.Equal(6, logged.Count(entry => entry.Item1 == LogLevel.Error));
            Assert.Contains(logged, entry => entry.Item2.Contains(missing));
            // None of the attempts created LINE1 on the server.
            Assert.False(Directory.Exists(Remote("LINE1")));
        }
        finally
        {
            Garretor.Logging.LoggerFactory.Instance = factory;
        }
    }
}
