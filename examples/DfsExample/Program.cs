// DFS 流程示例：按线体设置命名目录、按 Panel ID 命名文件，写数据文件，记录并上传到每台 FTP 服务器
// 用法：dotnet run --project examples/DfsExample -- <设置文件> <PanelId>
using Garretor.App;
using Garretor.CIM.Broadcast;
using Garretor.CIM.DFS.DataTransfer.FtpConnector;
using Garretor.CIM.DFS.Extensions;
using Garretor.CIM.DFS.Ruler.Content;
using Garretor.CIM.DFS.Ruler.Directory;
using Garretor.CIM.DFS.Ruler.File;
using Garretor.CIM.DFS.Ruler.File.Implements;
using Garretor.CIM.DFS.Storage.DatabaseStore;
using Garretor.Comms.DFS;
using Garretor.Repositories;
using Newtonsoft.Json;

// The first argument is the path of a JSON settings file and the second is the Panel ID; a missing
// argument throws before anything is written.
var options = JsonConvert.DeserializeObject<DfsOptions>(File.ReadAllText(args[0]));
var panelId = args[1];
var local = options.LocalPersistence;

// Registers DFS with the in-memory Repository and the local persistence settings before any file
// or record is made.
new AppBuilder().UseDFS(new Repository(), local);
// The callback fires only for this message sent with a MessagingCenter as sender and no arguments,
// as the static MessagingCenter.Send(string) does; options is only the subscriber key that
// Unsubscribe would match.
MessagingCenter.Instance.Subscribe<MessagingCenter>(options, DFSDatabaseManager.NewDfsPanelRecord, _ => Console.WriteLine($"{DFSDatabaseManager.NewDfsPanelRecord} received"));
var manager = new DFSDatabaseManager();

// 目录：线体 / 设备 / 站点；文件：Panel ID
var directory = new DirectoryNamingRuleBuilder(local)
    .AddLevelRule(new LevelNamingRule(new object[] { options.Line.LineId }))
    .AddLevelRule(new LevelNamingRule(new object[] { options.Line.EqpId }))
    .AddLevelRule(new LevelNamingRule(new object[] { options.Line.StepId }))
    .BuildExpression();
var content = new ContentPairRule(options.ContentFormat);
content.AddFields(new List<KeyValuePair<string, string>>
{
    new("PanelId", panelId),
    new("LineId", options.Line.LineId),
    new("EqpId", options.Line.EqpId),
    new("Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
});
var file = new DataFileBuilder<DfsFileType>(directory, DfsFileType.Data, new List<IContentExpression> { content.Build() }, local.LocalStoreDirectory, local.Encoding);
// The only file-name section is the Panel ID.
file.AddSectionRule(new SectionNamingRule(new object[] { panelId }));
file.Save();
Console.WriteLine($"Saved {file.LocalFilePath}");

// The written file is recorded once, before any upload, with a directory separator appended to the
// store directory.
await manager.SaveLocalRecordAsync(new DFSLocalRecordModel
{
    PanelId = panelId,
    FileType = nameof(DfsFileType.Data),
    LocalDirectory = local.LocalStoreDirectory + Path.DirectorySeparatorChar,
    LocalPath = directory.ToString(),
    LocalFileName = Path.GetFileName(file.LocalFilePath)
});

// There is one upload and one server record per configured server; a failed upload does not stop
// the loop but is recorded with its error message.
foreach (var (name, server) in options.FtpDataTransfer.ServerCollection)
{
    // The connection is disposed at the end of each iteration, before the next server is
    // contacted.
    using var transfer = new FtpDataTransfer(server, options.FtpDataTransfer);
    var result = await transfer.UploadAsync(file.LocalFilePath, directory);
    Console.WriteLine($"Upload to {name} ({server.Ip}:{server.Port}): {(result.IsSuccess ? "succeeded" : "failed")}");
    // ServerDirectory is always ".", whatever directory expression the upload used.
    await manager.SaveServerRecordAsync(new DFSServerRecordModel
    {
        PanelId = panelId,
        FileType = nameof(DfsFileType.Data),
        Status = result.IsSuccess ? DfsStatus.UploadedAndSucceeded : DfsStatus.UploadedButFailed,
        Message = result.IsSuccess ? "OK" : result.ErrorMessage,
        ServerIp = server.Ip,
        ServerDirectory = "."
    });
}

// The predicate matches every record, and the ordering sorts them by Id.
var (records, total) = await manager.GetDfsAsync(e => true, o => o.OrderBy(e => e.Id));
Console.WriteLine($"{total} record(s):");
foreach (var record in records)
{
    Console.WriteLine($"#{record.Id} {record.PanelId} {record.FileType} {record.Status} server={record.ServerIp} uploaded={record.UploadTime:HH:mm:ss} path={record.ServerFilePath}");
}

/// <summary>
/// 本程序的文件类型
/// </summary>
public enum DfsFileType
{
    Data
}

/// <summary>
/// 文件类型的后缀描述器，由 DFS 在入口程序集中查找
/// </summary>
public class DfsFileTypeHandler : IFileExtensionDescripHandler<DfsFileType>
{
    /// <summary>
    /// Every enum value maps to ".csv", and each call returns a new descriptor.
    /// </summary>
    public IFileExtensionDescrip<DfsFileType> Find(DfsFileType fileExtension) => new FileExtensionDescrip<DfsFileType>(fileExtension, ".csv");
}
