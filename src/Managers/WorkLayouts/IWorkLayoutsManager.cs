/*
 * Declares the work layout manager for one job-data type, which extends history management over
 * JobDataRemove records. It raises DataChanged when job data changes. It exposes UI job data as
 * untyped objects, the selected entry, a show-mode flag and its job-data history manager. It also
 * hands out unit infos, the layout config and the dispenser accessor.
 */
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.CIM.Entities.WorkLayouts.Enums;
using Garretor.CIM.Managers.HistoryManagers;
using Garretor.Dispensers;
using System;
using System.Collections.Generic;

namespace Garretor.CIM.Managers.WorkLayouts
{
    public interface IWorkLayoutsManager<TJobData> : IHistoryManager<JobDataRemove> where TJobData : IJobDataBase
    {
        /// <summary>
        /// 工作数据改变事件
        /// </summary>
        event EventHandler<JobDataChangedEventArgs<TJobData>> DataChanged;

        #region 字段属性
        /// <summary>
        /// 当前作业信息
        /// </summary>
        object UcJobData { get; set; }

        object UcShowJobData { get; set; }
        /// <summary>
        /// 选中的工作数据
        /// </summary>
        JobDataInfo<TJobData> SelectedJobDataInfo { get; set; }

        bool ShowMode { get; set; }

        IJobDataHistoryManager<TJobData> JobDataHistoryManager { get; }
        #endregion

        UnitInfo<TJobData>[] GetDispUnitInfos();
        WorkLayoutConfig GetWorkLayoutConfig();
        List<object> GetUcJobDataInfoList();
        void SetUcJobDataInfoList(object ucJobDataInfo);
        /// <summary>
        /// Returns the dispenser accessor contract, which gives callers unit job-data access and
        /// signal forcing.
        /// </summary>
        IDispenserAccessorBase<TJobData> GetBaseDispenserAccessor();
    }


}
