/*
 * Data access contract for history entities: single and batch insert, update and delete, lookups
 * by id or predicate, counts, and paged lists with or without a total count. The unfiltered paged
 * queries default to a page size of 10. The filtered, ordered overload defaults to page 0 and size
 * 50. InsertAndDeleteAsync and DeleteAsyncByConfig both pair a delete predicate with an svSum
 * count.
 */
using Garretor.Entities;
using Garretor.Repositories;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Garretor.CIM.Managers.HistoryManagers;
public interface IHistoryManager<TEntity>
    where TEntity : Entity, new()
{
    Task InsertAsync(TEntity entity);
    Task InsertManyAsync(List<TEntity> entities);
    Task InsertAndDeleteAsync(TEntity entity, Expression<Func<TEntity, bool>> delPredicate, int svSum);
    Task UpdateAsync(TEntity entity);
    Task UpdateManyAsync(List<TEntity> entities);
    Task<TEntity?> GetAsync(long id);
    Task<TEntity?> GetAsync(Expression<Func<TEntity, bool>> predicate);
    Task<long> GetCountAsync(Expression<Func<TEntity, bool>> predicate);
    Task<List<TEntity>> GetListAsync(int pageIndex, int pageSize = 10);
    Task<(List<TEntity> rows, long total)> GetListAndCountAsync(int pageIndex, int pageSize = 10);
    Task<(List<TEntity> rows, long total)> GetListAndCountAsync(Expression<Func<TEntity, bool>> predicate, Action<IOrderBy<TEntity>> orderBy, int pageIndex = 0, int pageSize = 50);
    Task DeleteAsync(long id);
    Task DeleteManyAsync(List<long> ids);
    Task DeleteAsync(Expression<Func<TEntity, bool>> delPredicate);
    Task DeleteAsyncByConfig(Expression<Func<TEntity, bool>> delPredicate, int svSum);
}
