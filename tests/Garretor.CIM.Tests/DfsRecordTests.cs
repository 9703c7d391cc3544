/*
 * Checks the DFS record side. UseDFS stores the options and repository in static runtime state,
 * and a later `new DFSDatabaseManager()` picks that state up. Saved local and server records land
 * in that repository, and each save is announced through MessagingCenter. The clean-up service
 * deletes expired files together with their records. Each test gets its own Repository and
 * temporary directory, so record ids start at 1 every time. The last test checks MessagingCenter
 * on its own: a call needs the same message, sender type, argument form and source.
 */
using System.Reflection;
using Garretor.App;
using Garretor.CIM.Broadcast;
using Garretor.CIM.DFS;
using Garretor.CIM.DFS.Extensions;
using Garretor.CIM.DFS.Ruler.Directory;
using Garretor.CIM.DFS.Ruler.File;
using Garretor.CIM.DFS.Ruler.File.Implements;
using Garretor.CIM.DFS.Storage.DatabaseStore;
using Garretor.Repositories;

namespace Garretor.CIM.Tests;

/// <summary>
/// xUnit builds a new instance for every test, so Dispose deletes each test's temporary directory
/// as soon as that test ends.
/// </summary>
public class DfsRecordTests : IDisposable
{
    private readonly string _dir = TestProgram.NewTempDirectory();
    private readonly Repository _repository = new Repository();

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// The path parts are concatenated without added separators, which is why the trailing slashes
    /// are written here: with directory "/tmp/x" and panel "P001" the stored path becomes
    /// "/tmp/x/LINE1/P001.csv".
    /// </summary>
    private static DFSLocalRecordModel LocalRecord(string panelId, string directory) => new DFSLocalRecordModel
    {
        PanelId = panelId,
        FileType = "Data",
        LocalDirectory = directory + "/",
        LocalPath = "LINE1/",
        LocalFileName = panelId + ".csv"
    };

    [Fact]
    public async Task UseDFS_brackets_its_steps_and_starts_the_clean_up_with_options()
    {
        // Console output is captured to check the step lines UseDFS prints, and restored in the
        // finally block so a failing call cannot leave later tests writing into this writer.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        var options = new FilePersistOptions { LocalStoreDirectory = _dir, LocalDurationDays = 3 };
        var app = new AppBuilder();
        try
        {
            // UseDFS hands back the same builder, so calls can be chained.
            Assert.Same(app, app.UseDFS(_repository, options));
        }
        finally
        {
            Console.SetOut(console);
        }

        // Exactly two non-empty lines are expected, in this order: the begin and the end of one
        // step.
        Assert.Equal(new[] { "BeginStep: 启用DFS", "EndStep: 启用DFS" }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        Assert.Same(options, DfsRuntime.FilePersistOptions);
        Assert.IsType<DfsLocalFileAutoClearService>(DfsRuntime.LocalFileAutoClearService);
        // The service started by UseDFS is stopped so its timer does not keep running after the
        // test deletes the directory.
        await DfsRuntime.LocalFileAutoClearService.StopAsync(default);

        // 记录写入传给 UseDFS 的仓储
        await new DFSDatabaseManager().SaveLocalRecordAsync(LocalRecord("P001", _dir));
        // A manager built with no arguments still writes into the repository given to UseDFS,
        // found here by PanelId.
        Assert.Equal(1, await _repository.GetCountAsync<DFSEntity>(e => e.PanelId == "P001"));
    }

    [Fact]
    public void UseDFS_without_options_starts_no_clean_up()
    {
        var before = DfsRuntime.LocalFileAutoClearService;
        new AppBuilder().UseDFS(_repository);
        Assert.Same(before, DfsRuntime.LocalFileAutoClearService);
    }

    [Fact]
    public async Task Database_manager_saves_local_and_server_records_and_announces_each()
    {
        new AppBuilder().UseDFS(_repository);
        var manager = new DFSDatabaseManager();
        var announced = 0;
        var subscriber = new object();
        // The manager's announcement reaches a subscription whose sender type is MessagingCenter;
        // announced grows by one per saved record.
        MessagingCenter.Instance.Subscribe<MessagingCenter>(subscriber, DFSDatabaseManager.NewDfsPanelRecord, _ => announced++);

        var first = await manager.SaveLocalRecordAsync(LocalRecord("P001", _dir));
        var second = await manager.SaveLocalRecordAsync(LocalRecord("P002", _dir));
        // The repository is new for this test, so the two inserts get ids 1 and 2.
        Assert.Equal(new long[] { 1, 2 }, new[] { first.Id, second.Id });
        Assert.Equal(_dir + "/LINE1/P001.csv", first.LocalFilePath);

        // The server record for P002 comes back with the id 2 of the row saved locally for P002.
        // Its server path joins ServerDirectory, a slash, and that row's LocalPath and file name
        // into "root/LINE1/P002.csv".
        var saved = await manager.SaveServerRecordAsync(new DFSServerRecordModel
        {
            PanelId = "P002",
            FileType = "Data",
            Status = DfsStatus.UploadedAndSucceeded,
            Message = "OK",
            ServerIp = "127.0.0.1",
            ServerDirectory = "root"
        });
        Assert.Equal(2, saved.Id);
        Assert.Equal("root/LINE1/P002.csv", saved.ServerFilePath);
        Assert.NotNull(saved.UploadTime);
        // Three announcements: two local saves and one server save.
        Assert.Equal(3, announced);

        // Page 1 is the first page: in descending id order with one item per page it holds only id
        // 2, while total still counts both matching rows.
        var (items, total) = await manager.GetDfsAsync(e => e.FileType == "Data", o => o.OrderByDescending(e => e.Id), pageIndex: 1, pageSize: 1);
        Assert.Equal(2, total);
        var row = Assert.Single(items);
        Assert.Equal(("P002", DfsStatus.UploadedAndSucceeded, "127.0.0.1"), (row.PanelId, row.Status, row.ServerIp));

        // Unsubscribing with the same subscriber object and message stops further calls, so the
        // third local save leaves the count at 3.
        MessagingCenter.Instance.Unsubscribe<MessagingCenter>(subscriber, DFSDatabaseManager.NewDfsPanelRecord);
        await manager.SaveLocalRecordAsync(LocalRecord("P003", _dir));
        Assert.Equal(3, announced);
    }

    [Fact]
    public async Task Clean_up_tick_deletes_expired_files_and_records_and_keeps_newer_ones()
    {
        // With LocalDurationDays 3, the ages set below (4 and 2 days) fall on either side of the
        // limit.
        new AppBuilder().UseDFS(_repository, new FilePersistOptions { LocalStoreDirectory = _dir, LocalDurationDays = 3 });
        var service = DfsRuntime.LocalFileAutoClearService;
        // The service is stopped at once, so only the direct handler call below runs the clean-up.
        await service.StopAsync(default);
        var manager = new DFSDatabaseManager();
        // 与程序相同：按目录表达式保存文件，并以表达式记录 LocalPath
        TestProgram.PlayEntryAssembly();
        var directory = new DirectoryNamingRuleBuilder(DfsRuntime.FilePersistOptions)
            .AddLevelRule(new LevelNamingRule(new object[] { "LINE1" }))
            .AddLevelRule(new LevelNamingRule(new object[] { "EQP" }))
            .BuildExpression();
        // Saves a real file through the data builder and records it with LocalPath set to the
        // directory expression's text. The record's composed path must equal the file actually
        // written, and the assertion checks that before the clean-up relies on it.
        async Task<DFSModel> SaveFile(string panelId)
        {
            var file = new DataFileBuilder<TestFileType>(directory, TestFileType.Data, new List<string> { panelId }, _dir, DfsRuntime.FilePersistOptions.Encoding);
            file.AddSectionRule(new SectionNamingRule(new object[] { panelId }));
            file.Save();
            var record = await manager.SaveLocalRecordAsync(new DFSLocalRecordModel
            {
                PanelId = panelId,
                FileType = "Data",
                LocalDirectory = _dir + Path.DirectorySeparatorChar,
                LocalPath = directory.ToString(),
                LocalFileName = Path.GetFileName(file.LocalFilePath)
            });
            Assert.Equal(file.LocalFilePath, record.LocalFilePath);
            return record;
        }
        var old = await SaveFile("OLD");
        var recent = await SaveFile("NEW");
        (await _repository.GetAsync<DFSEntity>(old.Id)).CreationTime = DateTime.Now.AddDays(-4);
        (await _repository.GetAsync<DFSEntity>(recent.Id)).CreationTime = DateTime.Now.AddDays(-2);

        // 首次触发在启动十分钟后，这里直接调用定时器的处理程序
        service.GetType().GetMethod("Timer_Elapsed", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(service, new object[] { null, null });

        // The expired file is deleted from disk while the two-day-old file stays.
        Assert.False(File.Exists(old.LocalFilePath));
        Assert.True(File.Exists(recent.LocalFilePath));
        // An always-true filter lists every row, and only the NEW record is left.
        var (items, _) = await _repository.GetListAsync<DFSEntity>(e => true);
        Assert.Equal("NEW", Assert.Single(items).PanelId);
    }

    [Fact]
    public void Messaging_center_calls_only_subscriptions_of_matching_sender_form_and_source()
    {
        // A fresh center, not the shared Instance, keeps these subscriptions away from other
        // tests.
        var center = new MessagingCenter();
        var sender = new Repository();
        var calls = new List<string>();
        // Of the six subscriptions under one subscriber, only the first, the fourth (source equal
        // to the sender) and the argument form match message "M" from sender. The argument form
        // matches because its IRepository sender type accepts a Repository.
        center.Subscribe<Repository>(this, "M", _ => calls.Add("plain"));
        center.Subscribe<IRepository, int>(this, "M", (_, n) => calls.Add("args" + n));
        center.Subscribe<Repository>(this, "M", _ => calls.Add("other source"), new Repository());
        center.Subscribe<Repository>(this, "M", _ => calls.Add("own source"), sender);
        center.Subscribe<string>(this, "M", _ => calls.Add("other sender type"));
        center.Subscribe<Repository>(this, "N", _ => calls.Add("other message"));

        // Sending without arguments calls "plain" then "own source"; sending with 7 calls only the
        // argument form, giving "args7".
        center.Send(sender, "M");
        center.Send(sender, "M", 7);
        Assert.Equal(new[] { "plain", "own source", "args7" }, calls);

        // This drops the subscriber's no-argument Repository subscriptions for "M", sourced ones
        // included, but leaves the IRepository argument form, so only "args8" follows.
        center.Unsubscribe<Repository>(this, "M");
        calls.Clear();
        center.Send(sender, "M");
        center.Send(sender, "M", 8);
        Assert.Equal(new[] { "args8" }, calls);
    }
}
