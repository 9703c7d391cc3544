using Garretor.Entities;
using Garretor.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Garretor.CIM.Managers.HistoryManagers
{
    /// <summary>
    /// 生产数据历史管理器
    /// </summary>
    public abstract class HistoryManagerBase<TEntity> : IHistoryManager<TEntity> where TEntity : Entity, new()
    {
        /// <summary>
        /// 历史数据仓储
        /// </summary>
        protected IRepository Repository { get; }

        /// <summary>
        /// 初始化生产数据历史管理器
        /// </summary>
        /// <param name="repository">历史数据仓储</param>
        public HistoryManagerBase(IRepository repository)
        {
            Repository = repository;
        }

        /// <summary>
        /// 插入历史数据
        /// </summary>
        /// <param name="entity">历史数据</param>
        /// <returns></returns>
        public virtual async Task InsertAsync(TEntity entity)
        {
            await Repository.InsertAsync(entity);
        }


        /// <summary>
        /// 批量插入历史数据
        /// </summary>
        /// <param name="entities">历史数据</param>
        /// <returns></returns>
        public virtual async Task InsertManyAsync(List<TEntity> entities)
        {
            await Repository.InsertManyAsync(entities);
        }

        /// <summary>
        /// 插入历史数据,然后删除符合条件的历史数据
        /// </summary>
        /// <param name="entity">历史数据</param>
        /// <param name="delPredicate">删除历史数据详情条件</param>
        /// <param name="svSum">保存历史数据的最大数量</param>
        /// <returns></returns>
        public virtual async Task InsertAndDeleteAsync(TEntity entity, Expression<Func<TEntity, bool>> delPredicate, int svSum)
        {
            // The insert happens before trimming, so the new row is counted and the limit holds
            // after this call.
            await Repository.InsertAsync(entity);
            await DeleteAsyncByConfig(delPredicate, svSum);
        }

        /// <summary>
        /// 更新历史数据
        /// </summary>
        /// <param name="entity">历史数据</param>
        /// <returns></returns>
        public virtual async Task UpdateAsync(TEntity entity)
        {
            await Repository.UpdateAsync(entity);
        }


        /// <summary>
        /// 批量更新历史数据
        /// </summary>
        /// <param name="entities">历史数据</param>
        /// <returns></returns>
        public virtual async Task UpdateManyAsync(List<TEntity> entities)
        {
            await Repository.UpdateManyAsync(entities);
        }

        /// <summary>
        /// 获取历史数据详情
        /// </summary>
        /// <param name="id">历史数据主键Id</param>
        /// <returns></returns>
        public virtual async Task<TEntity> GetAsync(long id)
        {
            return await Repository.GetAsync<TEntity>(id);
        }

        /// <summary>
        /// 获取符合条件的历史数据详情
        /// </summary>
        /// <param name="predicate">历史数据详情条件</param>
        /// <returns></returns>
        public virtual async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return await Repository.GetAsync<TEntity>(predicate);
        }

        /// <summary>
        /// 获取指定条件的历史数据数量
        /// </summary>
        /// <param name="predicate">历史数据详情条件</param>
        /// <returns></returns>
        public virtual async Task<long> GetCountAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return await Repository.GetCountAsync(predicate);
        }

        /// <summary>
        /// 获取历史数据列表（分页）
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页容量</param>
        /// <returns></returns>
        public virtual async Task<List<TEntity>> GetListAsync(int pageIndex, int pageSize = 10)
        {
            // Orders newest first by Id. The total count is discarded here.
            var (rows, _) = await Repository.GetListAsync<TEntity>(pv => true, orderBy: orderBy =>
            {
                orderBy.OrderByDescending(r => r.Id);
            }, pageIndex: pageIndex, pageSize: pageSize);

            return rows;
        }


        /// <summary>
        /// 获取历史数据列表以及总数量（分页）
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页容量</param>
        /// <returns></returns>
        public virtual async Task<(List<TEntity> rows, long total)> GetListAndCountAsync(int pageIndex, int pageSize = 10)
        {
            return await Repository.GetListAsync<TEntity>(pv => true, orderBy: orderBy =>
            {
                orderBy.OrderByDescending(r => r.Id);
            }, pageIndex: pageIndex, pageSize: pageSize);
        }

        /// <summary>
        /// 获取符合条件的历史数据列表以及总数量（分页）
        /// </summary>
        /// <param name="predicate">条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页容量</param>
        /// <returns></returns>
        public virtual async Task<(List<TEntity> rows, long total)> GetListAndCountAsync(Expression<Func<TEntity, bool>> predicate, Action<IOrderBy<TEntity>> orderBy, int pageIndex = 0, int pageSize = 50)
        {
            return await Repository.GetListAsync(predicate, orderBy, pageIndex, pageSize);
        }

        /// <summary>
        /// 删除生产数据
        /// </summary>
        /// <param name="id">主键Id</param>
        /// <returns></returns>
        public virtual async Task DeleteAsync(long id)
        {
            await Repository.DeleteAsync<TEntity>(id);
        }

        /// <summary>
        /// 批量删除生产数据
        /// </summary>
        /// <param name="ids">要删除的主键Id集合</param>
        /// <returns></returns>
        public virtual async Task DeleteManyAsync(List<long> ids)
        {
            await Repository.DeleteManyAsync<TEntity>(ids);
        }

        /// <summary>
        /// 删除符合条件的数据
        /// </summary>
        /// <param name="delPredicate">删除数据记录条件</param>
        /// <returns></returns>
        public virtual async Task DeleteAsync(Expression<Func<TEntity, bool>> delPredicate)
        {
            await Repository.DeleteAsync(delPredicate);
        }

        /// <summary>
        /// 删除符合条件的数据
        /// </summary>
        /// <param name="delPredicate">删除数据记录条件</param>
        /// <param name="svSum">保存数据的最大数量</param>
        /// <returns></returns>
        public virtual async Task DeleteAsyncByConfig(Expression<Func<TEntity, bool>> delPredicate, int svSum)
        {
            // The count uses the same predicate as the delete, so only matching rows are trimmed.
            // Rows outside the predicate never count toward svSum.
            var recordCount = await Repository.GetCountAsync(delPredicate);
            // If svSum is zero or negative, every matching row is above the limit and gets
            // deleted.
            if (recordCount > svSum)
            {
                // Example: 120 matching rows with svSum 100 gives deleteCount 20, the 20 lowest Ids.
                // Convert.ToInt32 throws OverflowException if the excess passes int.MaxValue.
                var deleteCount = Convert.ToInt32(recordCount - svSum);
                // Page 1 with page size deleteCount selects exactly the oldest excess rows. This
                // depends on the repository's pages being 1-based.
                var (records, _) = await Repository.GetListAsync(delPredicate, orderBy =>
                {
                    orderBy.OrderBy(r => r.Id);   //越早保存的数据，优先删除
                }, 1, deleteCount);
                var ids = records.Select(s => s.Id).ToList();
                // Guards against calling the bulk delete with an empty id list if rows vanished
                // between the count and the query.
                if (ids.Count > 0)
                {
                    await Repository.DeleteManyAsync<TEntity>(ids);
                }
            }
        }
    }
}
