/*
 * Generic base that forwards inserts, updates, deletes and paged queries to the shared repository
 * singleton. Each method awaits the repository with its arguments passed through unchanged. Every
 * method is virtual, so a derived store can change one operation and keep the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Garretor.Entities;
using Garretor.Repositories;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

internal abstract class DatabaseStoreBase<TEntity> : IDatabaseStore<TEntity> where TEntity : Entity, new()
{
    private readonly IRepository _repository;

    protected IRepository Repository => _repository;

    public DatabaseStoreBase()
    {
        // RepositoryManager.Instance is read once here, so a store keeps the value it saw at
        // construction.
        _repository = RepositoryManager.Instance;
    }

    public virtual async Task InsertAsync(TEntity entity)
    {
        await _repository.InsertAsync(entity);
    }

    public virtual async Task UpdateAsync(TEntity entity)
    {
        await _repository.UpdateAsync(entity);
    }

    /// <summary>
    /// Deletes by a predicate that compares rows with the given entity, whereas the overload below
    /// deletes by primary key value.
    /// </summary>
    public virtual async Task DeleteAsync(TEntity entity)
    {
        await _repository.DeleteAsync<TEntity>(q => q == entity);
    }

    public virtual async Task DeleteAsync(long primaryKeyId)
    {
        await _repository.DeleteAsync<TEntity>(primaryKeyId);
    }

    /// <summary>
    /// Unlike the list queries, a single fetch includes details by default.
    /// </summary>
    public virtual async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default)
    {
        return await _repository.GetAsync<TEntity>(predicate, includeDetails, cancellationToken);
    }

    /// <summary>
    /// The defaults request page index 0 with 50 rows and no details. The tuple carries the page
    /// items and the total matching count.
    /// </summary>
    public virtual async Task<(List<TEntity> Items, long TotalCount)> GetListAsync(Expression<Func<TEntity, bool>> predicate, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        return await _repository.GetListAsync<TEntity>(predicate, pageIndex: pageIndex, pageSize: pageSize, includeDetails: includeDetails, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Same as the overload above, plus an orderBy callback passed through to the repository.
    /// </summary>
    public virtual async Task<(List<TEntity> Items, long TotalCount)> GetListAsync(Expression<Func<TEntity, bool>> predicate, Action<IOrderBy<TEntity>> orderBy, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default)
    {
        return await _repository.GetListAsync<TEntity>(predicate, orderBy, pageIndex: pageIndex, pageSize: pageSize, includeDetails: includeDetails, cancellationToken: cancellationToken);
    }
}
