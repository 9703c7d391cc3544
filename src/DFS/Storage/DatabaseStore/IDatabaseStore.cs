/*
 * Internal storage contract for Entity-derived types. It covers insert, update, delete by key or
 * by instance, a single fetch by predicate, and paged list queries that return one page plus the
 * total match count. Paging defaults to pageIndex 0 and pageSize 50. includeDetails defaults to
 * true for a single fetch but false for lists. The second list overload adds ordering through an
 * IOrderBy callback.
 */
using Garretor.Entities;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

/// <summary>
/// 数据库存储存储
/// </summary>
internal interface IDatabaseStore<TEntity> where TEntity : Entity, new()
{
    Task InsertAsync(TEntity entity);
    Task UpdateAsync(TEntity entity);
    Task DeleteAsync(long primaryKeyId);
    Task DeleteAsync(TEntity entity);
    Task<TEntity?> GetAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default);
    Task<(List<TEntity> Items, long TotalCount)> GetListAsync(Expression<Func<TEntity, bool>> predicate, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default);
    Task<(List<TEntity> Items, long TotalCount)> GetListAsync(Expression<Func<TEntity, bool>> predicate, Action<Repositories.IOrderBy<TEntity>> orderBy, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default);
}
