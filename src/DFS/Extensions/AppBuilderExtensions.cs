/*
 * UseDFS registers DFSEntity and initializes the database, blocking until InitDatabaseAsync
 * finishes. Only after that does it publish the repository as RepositoryManager.Instance. When
 * file-persist options are given, it also creates and starts the local file auto-clear service and
 * stores both in DfsRuntime. The progress calls require appBuilder to implement
 * INoticeStepMessage; otherwise the cast yields null and the call throws.
 */
using Garretor.App;
using Garretor.CIM.DFS.Ruler.File;
using Garretor.CIM.DFS.Storage.DatabaseStore;
using Garretor.Repositories;

namespace Garretor.CIM.DFS.Extensions;
public static class AppBuilderExtensions
{
    public static IAppBuilder UseDFS(this IAppBuilder appBuilder, IRepository repository)
    {
        // Passing null skips the local file auto-clear setup.
        return UseDFS(appBuilder, repository, null);
    }

    /// <summary>
    /// 启用DFS
    /// </summary>
    /// <param name="appBuilder"></param>
    /// <param name="repository"></param>
    /// <returns></returns>
    public static IAppBuilder UseDFS(this IAppBuilder appBuilder, IRepository repository, FilePersistOptions? filePersistOptions)
    {
        var NoticeMessage = $"启用DFS";
        (appBuilder as INoticeStepMessage)!.BeginStep(NoticeMessage);
        repository.CodeFirst.AddEntity<DFSEntity>();
        repository.InitDatabaseAsync().Wait();
        RepositoryManager.Instance = repository;

        if (filePersistOptions != null)
        {
            IDfsLocalFileAutoClearService localFileAutoClearService = new DfsLocalFileAutoClearService(filePersistOptions);
            DfsRuntime.LocalFileAutoClearService = localFileAutoClearService;
            DfsRuntime.FilePersistOptions = filePersistOptions;
            // The returned task is not awaited, so UseDFS continues while the service runs.
            localFileAutoClearService.StartAsync(default);
        }

        (appBuilder as INoticeStepMessage)!.EndStep(NoticeMessage);
        return appBuilder;
    }
}
