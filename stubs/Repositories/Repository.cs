// Stand-in for the maker's database repository: an in-memory IRepository, a table of stored
// instances per entity type, with predicates and orderings evaluated by LINQ.
using System.Linq.Expressions;
using Garretor.Entities;

namespace Garretor.Repositories;

/// <summary>
/// 内存仓储：插入时依次分配 Id 1、2、3…，未排序时按插入顺序返回，可多线程调用
/// </summary>
public class Repository : IRepository, ICodeFirst
{
    private readonly object _lock = new object();
    private readonly Dictionary<Type, List<Entity>> _tables = new Dictionary<Type, List<Entity>>();
    private readonly Dictionary<Type, long> _lastIds = new Dictionary<Type, long>();

    public ICodeFirst CodeFirst => this;

    public void AddEntity<TEntity>() where TEntity : Entity
    {
        lock (_lock)
        {
            Table<TEntity>();
        }
    }

    public Task InitDatabaseAsync() => Task.CompletedTask;

    /// <summary>
    /// 取实体类型的表，不存在则建立（调用方须持有锁）
    /// </summary>
    private List<Entity> Table<TEntity>()
    {
        if (!_tables.TryGetValue(typeof(TEntity), out var table))
        {
            table = new List<Entity>();
            _tables.Add(typeof(TEntity), table);
            _lastIds.Add(typeof(TEntity), 0);
        }
        return table;
    }

    private List<TEntity> Rows<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : Entity
    {
        return Table<TEntity>().Cast<TEntity>().Where(predicate.Compile()).ToList();
    }

    public Task InsertAsync<TEntity>(TEntity entity) where TEntity : Entity
    {
        return InsertManyAsync(new List<TEntity> { entity });
    }

    public Task InsertManyAsync<TEntity>(List<TEntity> entities) where TEntity : Entity
    {
        lock (_lock)
        {
            var table = Table<TEntity>();
            foreach (var entity in entities)
            {
                entity.Id = ++_lastIds[typeof(TEntity)];
                table.Add(entity);
            }
        }
        return Task.CompletedTask;
    }

    public Task UpdateAsync<TEntity>(TEntity entity) where TEntity : Entity
    {
        return UpdateManyAsync(new List<TEntity> { entity });
    }

    public Task UpdateManyAsync<TEntity>(List<TEntity> entities) where TEntity : Entity
    {
        lock (_lock)
        {
            var table = Table<TEntity>();
            foreach (var entity in entities)
            {
                var index = table.FindIndex(row => row.Id == entity.Id);
                if (index >= 0)
                {
                    table[index] = entity;
                }
            }
        }
        return Task.CompletedTask;
    }

    public Task DeleteAsync<TEntity>(long id) where TEntity : Entity
    {
        return DeleteAsync<TEntity>(row => row.Id == id);
    }

    public Task DeleteManyAsync<TEntity>(List<long> ids) where TEntity : Entity
    {
        return DeleteAsync<TEntity>(row => ids.Contains(row.Id));
    }

    public Task DeleteAsync<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : Entity
    {
        lock (_lock)
        {
            var rows = Rows(predicate);
            Table<TEntity>().RemoveAll(row => rows.Contains(row));
        }
        return Task.CompletedTask;
    }

    public Task<TEntity> GetAsync<TEntity>(long id) where TEntity : Entity
    {
        return GetAsync<TEntity>(row => row.Id == id);
    }

    public Task<TEntity> GetAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, bool includeDetails = true, CancellationToken cancellationToken = default) where TEntity : Entity
    {
        lock (_lock)
        {
            return Task.FromResult(Rows(predicate).FirstOrDefault());
        }
    }

    public Task<long> GetCountAsync<TEntity>(Expression<Func<TEntity, bool>> predicate) where TEntity : Entity
    {
        lock (_lock)
        {
            return Task.FromResult((long)Rows(predicate).Count);
        }
    }

    public Task<(List<TEntity> Items, long TotalCount)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default) where TEntity : Entity
    {
        return GetListAsync(predicate, _ => { }, pageIndex, pageSize, includeDetails, cancellationToken);
    }

    public Task<(List<TEntity> Items, long TotalCount)> GetListAsync<TEntity>(Expression<Func<TEntity, bool>> predicate, Action<IOrderBy<TEntity>> orderBy, int pageIndex = 0, int pageSize = 50, bool includeDetails = false, CancellationToken cancellationToken = default) where TEntity : Entity
    {
        lock (_lock)
        {
            var rows = Rows(predicate);
            var ordering = new Ordering<TEntity>(rows);
            orderBy?.Invoke(ordering);
            var page = ordering.Result
                .Skip((Math.Max(pageIndex, 1) - 1) * pageSize)
                .Take(pageSize)
                .ToList();
            return Task.FromResult((page, (long)rows.Count));
        }
    }

    /// <summary>
    /// 以 LINQ 排序实现 IOrderBy
    /// </summary>
    private class Ordering<TEntity> : IOrderBy<TEntity>
    {
        private readonly List<TEntity> _rows;
        private IOrderedEnumerable<TEntity> _ordered;

        public Ordering(List<TEntity> rows)
        {
            _rows = rows;
        }

        public IEnumerable<TEntity> Result => (IEnumerable<TEntity>)_ordered ?? _rows;

        public IOrderBy<TEntity> OrderBy<TKey>(Expression<Func<TEntity, TKey>> keySelector)
        {
            _ordered = _ordered == null ? _rows.OrderBy(keySelector.Compile()) : _ordered.ThenBy(keySelector.Compile());
            return this;
        }

        public IOrderBy<TEntity> OrderByDescending<TKey>(Expression<Func<TEntity, TKey>> keySelector)
        {
            _ordered = _ordered == null ? _rows.OrderByDescending(keySelector.Compile()) : _ordered.ThenByDescending(keySelector.Compile());
            return this;
        }
    }
}
