/*
 * Hosted background job that removes aged local DFS files together with their database rows. The
 * constructor builds its own stores and a single-execution timer. StartAsync arms the timer with
 * 600000 and StopAsync stops it. Each Elapsed event runs Timer_Elapsed, which selects rows older
 * than the retention period and deletes the file on disk before deleting the row.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Garretor.CIM.DFS.Storage.DatabaseStore;
using Garretor.CIM.DFS.Storage.LocalStore;
using Garretor.Logging;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Garretor.CIM.DFS.Ruler.File;

public class DfsLocalFileAutoClearService : IDfsLocalFileAutoClearService, IHostedService
{
    private readonly ILogger _logger;
    private readonly ISingleExecutionTimer _timer;
    private readonly FilePersistOptions _filePersistOptions;
    private readonly DfsFileStore _dfsFileStore;
    private readonly DFSStore _dfsDatabaseStore;

    public DfsLocalFileAutoClearService(FilePersistOptions options)
    {
        _filePersistOptions = options;
        _dfsFileStore = new DfsFileStore();
        _dfsDatabaseStore = new DFSStore();

        var loggerFactory = Garretor.Logging.LoggerFactory.Instance;
        _logger = loggerFactory.CreateLogger<DfsLocalFileAutoClearService>();

        // The configured interval is multiplied by 3,600,000, so a setting of 2 gives 7,200,000.
        _timer = new SingleExecutionTimer(options.DeleteLocalFileTimerInterval * 60 * 60 * 1000);
        _timer.Elapsed += Timer_Elapsed;
    }

    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        // The cutoff is now minus LocalDurationDays, so with 7 days a row created 8 days ago
        // matches. The query keeps the default paging, so one tick handles only the first page of
        // up to 50 rows. Blocking on Result keeps the timer callback synchronous.
        var dfsEntities = _dfsDatabaseStore.GetListAsync(q => q.CreationTime < DateTime.Now.AddDays(-_filePersistOptions.LocalDurationDays)).Result.Items;

        dfsEntities.ForEach(async entity =>
        {
            try
            {
                // The file is deleted before the row, so if the file deletion throws, the catch
                // skips the row deletion and the record remains for a later tick.
                _dfsFileStore.Delete(entity.LocalFilePath);
                await _dfsDatabaseStore.DeleteAsync(entity);
            }
            catch (Exception exp)
            {
                _logger.LogError(exp, exp.Message);
            }
        });
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        _timer.Start(600000);

        await Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        _timer.Stop();

        await Task.CompletedTask;
    }
}
