/*
 * Records the lifecycle of DFS files in the database. SaveLocalRecordAsync inserts a row when a
 * local file is written. SaveServerRecordAsync later finds that row by PanelId and FileType and
 * stores the upload outcome, so it relies on the local record existing first. Both broadcast
 * NewDfsPanelRecord through MessagingCenter after the write and return a DFSModel copy of the row.
 * GetDfsAsync passes paged, ordered queries through to the store.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Garretor.CIM.Broadcast;
using Garretor.Repositories;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

public class DFSDatabaseManager
{
    /// <summary>
    /// Message name sent after each insert or update made by this class.
    /// </summary>
    public const string NewDfsPanelRecord = "NewDfsPanelRecord";

    /// <summary>
    /// Each manager owns its own store, which reads the shared repository instance when it is
    /// created.
    /// </summary>
    private readonly DFSStore _dfsStore = new DFSStore();

    public async Task<DFSModel> SaveServerRecordAsync(DFSServerRecordModel model)
    {
        Check.NotNull(model, nameof(model));

        var entity = await _dfsStore.GetAsync(q => q.PanelId == model.PanelId && q.FileType == model.FileType);
        // UploadTime is taken from the local clock, not from the model's UploadTime.
        entity.UploadTime = DateTime.Now;
        entity.Status = model.Status;
        entity.Message = model.Message;
        entity.PanelId = model.PanelId;
        entity.ServerIp = model.ServerIp;
        entity.FileType = model.FileType;
        entity.ServerDirectory = model.ServerDirectory;
        await _dfsStore.UpdateAsync(entity);

        // Sent only after the update has been awaited.
        MessagingCenter.Send(NewDfsPanelRecord);

        return new()
        {
            FileType = entity.FileType,
            Id = entity.Id,
            LocalDirectory = entity.LocalDirectory,
            LocalFileName = entity.LocalFileName,
            LocalPath = entity.LocalPath,
            Message = entity.Message,
            PanelId = entity.PanelId,
            ServerDirectory = entity.ServerDirectory,
            ServerIp = entity.ServerIp,
            Status = entity.Status,
            UploadTime = entity.UploadTime
        };
    }

    public async Task<DFSModel> SaveLocalRecordAsync(DFSLocalRecordModel model)
    {
        Check.NotNull(model, nameof(model));

        // CreationTime is stamped here, and the auto-clear service compares it against the
        // retention period to choose rows for deletion.
        var entity = new DFSEntity()
        {
            CreationTime = DateTime.Now,
            PanelId = model.PanelId,
            LocalDirectory = model.LocalDirectory,
            LocalFileName = model.LocalFileName,
            LocalPath = model.LocalPath,
            FileType = model.FileType
        };
        await _dfsStore.InsertAsync(entity);

        MessagingCenter.Send(NewDfsPanelRecord);

        // The returned Id is read from the entity after InsertAsync has completed.
        return new()
        {
            FileType = entity.FileType,
            Id = entity.Id,
            LocalDirectory = entity.LocalDirectory,
            LocalFileName = entity.LocalFileName,
            LocalPath = entity.LocalPath,
            Message = entity.Message,
            PanelId = entity.PanelId,
            ServerDirectory = entity.ServerDirectory,
            ServerIp = entity.ServerIp,
            Status = entity.Status,
            UploadTime = entity.UploadTime
        };
    }

    /// <summary>
    /// Thin pass-through; pageIndex, pageSize and includeDetails keep the same defaults as the
    /// store.
    /// </summary>
    public async Task<(List<DFSEntity> Items, long TotalCount)> GetDfsAsync(Expression<Func<DFSEntity, bool>> predicate, Action<IOrderBy<DFSEntity>> orderBy, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        return await _dfsStore.GetListAsync(predicate, orderBy, pageIndex: pageIndex, pageSize: pageSize, includeDetails: includeDetails, cancellationToken: cancellationToken);
    }
}
