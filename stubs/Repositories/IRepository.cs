// Stand-in for the maker's Garretor.Repositories package: the repository contract that the
// library's stores and history managers call. Repository.cs beside it keeps the rows in memory.
using System.Linq.Expressions;
using Garretor.Entities;

namespace Garretor.Repositories;

/// <summary>
/// 仓储接口：页码从 1 开始，0 与 1 都表示第一页
/// </summary>
public interface IRepository
{
    ICodeFirst CodeFirst { get; }

    Task InitDatabaseAsync();

    Task InsertAsync<TEntity>(TEntity entity) where TEntity : Entity;

    Task InsertManyAsync<TEntity>(List<TEntity> entities) where TEntity : Entity;

    Task UpdateAsync<TEntity>(TEntity entity) where TEntity : Entity;

    Task UpdateManyAsync<TEntity>(List<TEntity> entities) where TEntity : Entity;

    Task DeleteAsync<TEntity>(long id) where TEntity : Entity;

    Task DeleteManyAsync<TEntity>(List<long> ids) where TEntity : Entity;

    Task DeleteAsync<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : Entity;

    Task<TEntity> GetAsync<TEntity>(long id) where TEntity : Entity;

    Task<TEntity> GetAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default) where TEntity : Entity;

    Task<long> GetCountAsync<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : Entity;

    Task<(List<TEntity> Items, long TotalCount)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default) where TEntity : Entity;

    Task<(List<TEntity> Items, long TotalCount)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, Action<IOrderBy<TEntity>> orderBy, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default) where TEntity : Entity;
}

/// <summary>
/// 代码优先：登记实体以建表
/// </summary>
public interface ICodeFirst
{
    void AddEntity<TEntity>() where TEntity : Entity;
}

/// <summary>
/// 排序：第一次调用为主排序，之后的调用为次排序
/// </summary>
public interface IOrderBy<TEntity>
{
    IOrderBy<TEntity> OrderBy<TKey>(Expression<Func<TEntity, TKey>> keySelector);

    IOrderBy<TEntity> OrderByDescending<TKey>(Expression<Func<TEntity, TKey>> keySelector);
}
