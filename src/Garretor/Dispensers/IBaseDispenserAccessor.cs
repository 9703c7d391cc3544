using Garretor.CIM.ComEnums;
using Garretor.CIM.Entities.WorkLayouts;

namespace Garretor.Dispensers
{
    /// <summary>
    /// 机台通用存取器接口
    /// </summary>
    public interface IBaseDispenserAccessor<TJobData> where TJobData : Garretor.CIM.Entities.WorkLayouts.IBaseJobData
    {
        #region 机台实例化器相关
        /// <summary>
        /// 获取运行模式
        /// </summary>
        bool GetOperationMode();

        /// <summary>
        /// 获取当前操作员ID
        /// </summary>
        /// <returns></returns>
        string GetCurrentOperatorId();

        /// <summary>
        /// 作业布局数据范围报警
        /// </summary>
        void WorkLayoutDataOnlyAlarm();

        /// <summary>
        /// T1类型超时
        /// </summary>
        void T1TimeOut();

        /// <summary>
        /// T2类型超时
        /// </summary>
        void T2TimeOut();
        #endregion

        #region JobInfo相关

        /// <summary>
        /// 获取当前所有单元格数据
        /// </summary>
        /// <returns></returns>
        UnitInfo<TJobData>[] GetCurrentUnitInfos();

        /// <summary>
        /// 获取保存的所有单元格数据
        /// </summary>
        /// <returns></returns>
        UnitInfo<TJobData>[] GetSaveUnitInfos();

        /// <summary>
        /// 获取当前JobData数据
        /// </summary>
        /// <returns></returns>
        JobDataInfo<TJobData> GetJobDataInfo(JobDataInfo<TJobData> jobDataInfo);

        /// <summary>
        /// 上层周期到了，设置Job数据
        /// </summary>
        /// <param name="jobDataInfo"></param>
        /// <returns></returns>
        bool SetJobDataInfo(JobDataInfo<TJobData> jobDataInfo);

        /// <summary>
        /// 移动数据，判断数据报警是否在允许的范围内
        /// </summary>
        /// <returns></returns>
        bool MoveJobDataInfo(JobDataInfo<TJobData> primaryJobDataInfo, JobDataInfo<TJobData> targetJobDataInfo);
        #endregion
    }
}
