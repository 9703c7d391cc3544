/*
 * Polls the dispenser accessor on a timer for the current unit layout and publishes it. On each
 * tick, every job entry in DataOnly status raises an alarm through the accessor while the
 * operation mode is on, and then DataChanged fires once per unit. It also keeps a job-data history
 * manager built on the same repository, and a growing list of UI objects registered by callers.
 */
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.CIM.Managers.HistoryManagers;
using Garretor.Dispensers;
using Garretor.Logging;
using Garretor.Repositories;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Garretor.CIM.Managers.WorkLayouts
{
    public class WorkLayoutsManager<TJobData> : HistoryManagerBase<JobDataRemove>, IWorkLayoutsManager<TJobData>, IHostedService
        where TJobData : IJobDataBase
    {
        private readonly ISingleExecutionTimer _timer;
        private readonly WorkLayoutConfig _workLayoutConfig;
        private readonly IDispenserAccessorBase<TJobData> _baseDispenserAccessor;

        /// <summary>
        /// 是否显示模式：显示模式[true] / 隐藏模式[false]
        /// </summary>
        public bool ShowMode { get; set; } = false;

        /// <summary>
        /// Only grows: entries are added without duplicate checks and never removed.
        /// </summary>
        private readonly List<object> _ucJobDataInfoList;
        public event EventHandler<JobDataChangedEventArgs<TJobData>> DataChanged;

        /// <summary>
        /// 包含工作台进平台输出信息的JobData代理
        /// </summary>
        public object UcJobData { get; set; }
        /// <summary>
        /// 包含工作台出平台输出信息的JobData代理
        /// </summary>
        public object UcShowJobData { get; set; }
        public JobDataInfo<TJobData> SelectedJobDataInfo { get; set; }

        /// <summary>
        /// 包含JobData的工作台信息历史管理器
        /// </summary>
        public IJobDataHistoryManager<TJobData> JobDataHistoryManager
        {
            get;
            private set;
        }

        /// <summary>
        /// The base history manager and JobDataHistoryManager share the same repository. The timer
        /// is created here but only started by StartAsync.
        /// </summary>
        public WorkLayoutsManager(
            IRepository repository,
            WorkLayoutConfig workLayoutConfig,
            IDispenserAccessorBase<TJobData> baseDispenserAccessor)
            : base(repository)
        {
            _workLayoutConfig = workLayoutConfig;
            _baseDispenserAccessor = baseDispenserAccessor;
            _ucJobDataInfoList = new List<object>();

            this.JobDataHistoryManager = new JobDataHistoryManager<TJobData>(
                repository,
                workLayoutConfig);

            _timer = new SingleExecutionTimer(workLayoutConfig.RefreshCycle);
            _timer.Elapsed += Timer_Elapsed;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs the same refresh that callers can trigger directly through
            // InvokeCurrentUnitInfos.
            InvokeCurrentUnitInfos();
        }

        public UnitInfo<TJobData>[] GetDispUnitInfos()
        {
            return _baseDispenserAccessor.GetCurrentUnitInfos();
        }

        public void InvokeCurrentUnitInfos()
        {
            try
            {
                var unitInfos = GetDispUnitInfos();
                unitInfos.ForEach(unitInfo =>
                {
                    unitInfo.JobDataInfos.ForEach(jobDataInfo =>
                    {
                        if (jobDataInfo.JobDataStatus == JobDataStatus.DataOnly)
                        {
                            // The operation mode is read again for each DataOnly entry, so the
                            // answer can differ within one pass.
                            if (_baseDispenserAccessor.GetOperationMode())
                            {
                                // Alarms for a unit are raised before that unit's DataChanged
                                // event.
                                _baseDispenserAccessor.WorkLayoutDataOnlyAlarm(jobDataInfo);
                            }
                        }
                    });
                    // Fires for every unit on every pass, even when nothing in it changed.
                    this.DataChanged?.Invoke(this, new JobDataChangedEventArgs<TJobData>(unitInfo));
                });

            }
            catch (Exception e)
            {
                // Any exception ends the pass, so the remaining units get no alarms or events for
                // that tick. Debug.WriteLine only emits in DEBUG builds, so in other builds the
                // error leaves no trace.
                Debug.WriteLine(e.Message);
            }
        }

        public WorkLayoutConfig GetWorkLayoutConfig()
        {
            return _workLayoutConfig;
        }

        public List<object> GetUcJobDataInfoList() => _ucJobDataInfoList;

        public void SetUcJobDataInfoList(object ucJobDataInfo)
        {
            // Adds the object as given; a null is accepted and stored.
            this._ucJobDataInfoList.Add(ucJobDataInfo);
        }

        public IDispenserAccessorBase<TJobData> GetBaseDispenserAccessor() => _baseDispenserAccessor;

        async Task IHostedService.StartAsync(CancellationToken cancellationToken)
        {
            // The first refresh runs one RefreshCycle after start, not right away.
            _timer.Start();
            await Task.CompletedTask;
        }

        async Task IHostedService.StopAsync(CancellationToken cancellationToken)
        {
            _timer.Stop();
            await Task.CompletedTask;
        }
    }
}
