/*
 * Runs as a hosted service whose single-execution timer starts and stops with the host and, on
 * each tick, reads unit infos from the dispenser accessor. It reads current infos in operation
 * mode and saved infos otherwise. While in operation mode it raises a WorkLayoutDataOnly alarm for
 * DataOnly job data, and it raises DataChanged for each unit. It also keeps untyped UI objects and
 * exposes settable job-data callback properties for outside code to assign.
 */
using Garretor.CIM.Entities.Enums;
using Garretor.CIM.Entities.JobDatas;
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.CIM.Managers.HistoryManagers;
using Garretor.Comms.Communicators;
using Garretor.Dispensers;
using Garretor.Repositories;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace Garretor.CIM.Managers.WorkLayouts
{
    public class WorkLayoutsManager<TAddress, TJobData> : HistoryManagerBase<JobDataRemove>, IWorkLayoutsManager<TJobData>, IHostedService
        where TJobData : IBaseJobData
    {
        private readonly ISingleExecutionTimer _timer;
        private readonly WorkLayoutConfig _workLayoutConfig;
        private readonly IBaseDispenserAccessor<TJobData> _baseDispenserAccessor;
        /// <summary>
        /// Null until SetUcWorkLayout is called.
        /// </summary>
        private object _ucWorkLayout;

        public bool IsAlreadyShow { get; set; }
        public bool UcWorkLayoutVisible { get; set; }

        public Func<JobDataInfo<TJobData>, FuncReturnType> JobDataRemoveFunc { get; set; }
        public Func<JobDataInfo<TJobData>, FuncReturnType> JobDataUpdateFunc { get; set; }
        public Func<JobDataInfo<TJobData>, FuncReturnType> JobDataRecoveryFunc { get; set; }
        public Func<JobDataInfo<TJobData>, FuncReturnType> JobDataShiftFunc { get; set; }
        public Func<JobDataInfo<TJobData>, FuncJobDataReturn<TJobData>> JobDataRequestBySNFunc { get; set; }
        public Func<JobDataInfo<TJobData>, FuncJobDataReturn<TJobData>> JobDataRequestByGlassIDFunc { get; set; }
        public Func<JobDataInfo<TJobData>, FuncJobDataReturn<TJobData>> JobDataRequestByFPCIDFunc { get; set; }
        /// <summary>
        /// The same instance is handed out by GetUcJobDataInfoList, so callers see later additions.
        /// </summary>
        private List<object> _ucJobDataInfoList = new List<object>();

        public WorkLayoutsManager(IRepository repository, WorkLayoutConfig workLayoutConfig,
            IBaseDispenserAccessor<TJobData> baseDispenserAccessor, ICommunicator<TAddress> communicator)
            : base(repository)
        {
            _workLayoutConfig = workLayoutConfig;
            _baseDispenserAccessor = baseDispenserAccessor;
            
            // Ticks begin only when the host calls StartAsync, though the handler is attached now.
            _timer = new SingleExecutionTimer(workLayoutConfig.RefreshCycle);
            _timer.Elapsed += Timer_Elapsed;
        }

        async Task IHostedService.StartAsync(CancellationToken cancellationToken)
        {
            _timer.Start();
            await Task.CompletedTask;
        }

        async Task IHostedService.StopAsync(CancellationToken cancellationToken)
        {
            _timer.Stop();
            await Task.CompletedTask;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            InvokeCurrentUnitInfos();
        }

        /// <summary>
        /// Raised on every refresh for each unit, whether or not its data changed.
        /// </summary>
        public event EventHandler<JobDataChangedEventArgs<TJobData>> DataChanged;

        public Entities.WorkLayouts.UnitInfo<TJobData>[] GetDispUnitInfos()
        {
            // Operation mode picks the source here, and InvokeCurrentUnitInfos reads it again for
            // each DataOnly entry, so a mode switch mid-refresh can change whether alarms fire.
            var dispUnitInfos = _baseDispenserAccessor.GetOperationMode()
                ? _baseDispenserAccessor.GetCurrentUnitInfos()
                : _baseDispenserAccessor.GetSaveUnitInfos();

            return dispUnitInfos;
        }

        public void InvokeCurrentUnitInfos()
        {
            try
            {
                var dispUnitInfos = GetDispUnitInfos();

                dispUnitInfos.ForEach(unitInfo =>
                {
                    unitInfo.JobDataInfos.ForEach(jobDataInfo =>
                    {
                        // Each DataOnly entry raises its own alarm, so a unit with three such
                        // entries raises three.
                        if (jobDataInfo.JobDataStatus == JobDataStatus.DataOnly)
                        {
                            if (_baseDispenserAccessor.GetOperationMode())
                                _baseDispenserAccessor.EQPAlarm(AlarmType.WorkLayoutDataOnly, 4);
                        }
                    });

                    // Fires after the unit's entries are checked, so any alarms for that unit
                    // precede its notification.
                    DataChanged?.Invoke(this, new JobDataChangedEventArgs<TJobData>(unitInfo));
                });
            }
            catch (Exception ex)
            {
                // An exception from the accessor or a subscriber ends this refresh and goes only
                // to debug output, so units after the failing one get no event until the next
                // tick.
                Debug.WriteLine(ex.Message);
            }
        }

        public WorkLayoutConfig GetWorkLayoutConfig()
        {
            return _workLayoutConfig;
        }

        public object GetUcWorkLayout()
        {
            return _ucWorkLayout;
        }

        public void SetUcWorkLayout(object ucWorkLayout)
        {
            _ucWorkLayout = ucWorkLayout;
        }

        public List<object> GetUcJobDataInfoList()
        {
            // Returns the live list, not a copy, so callers can modify it.
            return _ucJobDataInfoList;
        }

        /// <summary>
        /// Appends rather than replaces, and duplicates are kept.
        /// </summary>
        public void SetUcJobDataInfoList(object ucJobDataInfo)
        {
            _ucJobDataInfoList.Add(ucJobDataInfo);
        }

        public IBaseDispenserAccessor<TJobData> GetBaseDispenserAccessor()
        {
            return _baseDispenserAccessor;
        }
    }
}
