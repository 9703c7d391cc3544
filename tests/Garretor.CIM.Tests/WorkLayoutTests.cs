/*
 * Exercises WorkLayoutsManager against TestAccessor and a shared Repository. Polling raises
 * DataChanged once per unit. It alarms slots that carry job data but no panel, and it stops after
 * StopAsync. A history of removed jobs is written, updated, paged and trimmed. Two versions of the
 * job data history manager drop the oldest records of a type once its configured total is passed.
 * Slot status and the equality and hashing of slots and units are also checked.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Garretor.CIM.ComEnums;
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.CIM.Entities.WorkLayouts.Enums;
using Garretor.CIM.Managers.WorkLayouts;
using Garretor.Repositories;
using Microsoft.Extensions.Hosting;

namespace Garretor.CIM.Tests;

public class WorkLayoutTests
{
    private readonly Repository _repository = new Repository();
    private readonly TestAccessor _accessor = new TestAccessor();

    /// <summary>
    /// A null jobId leaves JobData null, which the status test reads as "no job".
    /// </summary>
    private static JobDataInfo<TestJob> Slot(bool hadPanel, string jobId) => new JobDataInfo<TestJob>
    {
        HadPanel = hadPanel,
        JobData = jobId == null ? null : new TestJob { JobID = jobId }
    };

    private static UnitInfo<TestJob> Unit(string unitId, params JobDataInfo<TestJob>[] slots) =>
        new UnitInfo<TestJob> { UnitID = unitId, JobDataInfos = slots };

    private WorkLayoutsManager<TestJob> Manager(WorkLayoutConfig config = null)
    {
        // Each call resets the accessor: U1 holds J1 without a panel and J2 with one, and U2 holds
        // an empty slot, so only J1 can alarm.
        _accessor.Units = new[] { Unit("U1", Slot(false, "J1"), Slot(true, "J2")), Unit("U2", Slot(false, null)) };
        return new WorkLayoutsManager<TestJob>(_repository, config ?? new WorkLayoutConfig { RefreshCycle = 10 }, _accessor);
    }

    [Fact]
    public async Task Started_manager_polls_units_and_alarms_data_only_jobs_until_stopped()
    {
        _accessor.OperationMode = true;
        var manager = Manager();
        var changed = new ConcurrentQueue<string>();
        manager.DataChanged += (_, e) => changed.Enqueue(e.UnitInfo.UnitID);

        await ((IHostedService)manager).StartAsync(default);
        // Four events mean two full polls, each reporting U1 then U2.
        Assert.True(TestProgram.WaitUntil(() => changed.Count >= 4));
        await ((IHostedService)manager).StopAsync(default);
        // Two counts taken 100 ms apart must match, showing no poll runs after stopping.
        Thread.Sleep(50);
        var count = changed.Count;
        Thread.Sleep(100);

        Assert.Equal(count, changed.Count);
        Assert.Equal(new[] { "U1", "U2", "U1", "U2" }, changed.Take(4));
        Assert.True(_accessor.Calls.Count >= 2);
        Assert.All(_accessor.Calls, call => Assert.Equal("alarm J1", call));
        // The manager hands back the very array the accessor returned, not a copy.
        Assert.Same(_accessor.Units, manager.GetDispUnitInfos());
    }

    [Fact]
    public void No_alarm_outside_operation_mode()
    {
        var manager = Manager();
        var changed = 0;
        manager.DataChanged += (_, _) => changed++;
        // With OperationMode left false, a single poll still raises DataChanged for both units but
        // sends no alarm.
        manager.InvokeCurrentUnitInfos();
        Assert.Equal(2, changed);
        Assert.Empty(_accessor.Calls);
    }

    [Fact]
    public async Task Manager_keeps_the_history_of_removed_jobs()
    {
        var manager = Manager();
        // Ids follow insertion order, P1 = 1 up to P5 = 5, which the id lookups and deletes below
        // rely on.
        await manager.InsertAsync(new JobDataRemove { PanelID = "P1", UnitID = "U1" });
        await manager.InsertManyAsync(new List<JobDataRemove>
        {
            new() { PanelID = "P2", UnitID = "U1" }, new() { PanelID = "P3", UnitID = "U2" },
            new() { PanelID = "P4", UnitID = "U1" }, new() { PanelID = "P5", UnitID = "U2" }
        });
        var p3 = await manager.GetAsync(r => r.PanelID == "P3");
        p3.OperatorID = "OP01";
        await manager.UpdateAsync(p3);
        var p5 = await manager.GetAsync(5);
        p5.OperatorID = "OP02";
        await manager.UpdateManyAsync(new List<JobDataRemove> { p5 });
        Assert.Equal(("OP01", "OP02"), ((await manager.GetAsync(3)).OperatorID, (await manager.GetAsync(r => r.Id == 5)).OperatorID));
        Assert.Equal(3, await manager.GetCountAsync(r => r.UnitID == "U1"));

        // Page 1 of size 2 with the default order is newest first: P5, P4, while the total still
        // counts all 5 rows.
        var (rows, total) = await manager.GetListAndCountAsync(1, 2);
        Assert.Equal(new[] { "P5", "P4" }, rows.Select(r => r.PanelID));
        Assert.Equal(5, total);
        Assert.Equal(new[] { "P3", "P2" }, (await manager.GetListAsync(2, 2)).Select(r => r.PanelID));
        // The filter and the explicit ascending order by Id give U2's rows oldest first: P3, P5.
        var (u2, u2Total) = await manager.GetListAndCountAsync(r => r.UnitID == "U2", o => o.OrderBy(r => r.Id), 1, 10);
        Assert.Equal(new[] { "P3", "P5" }, u2.Select(r => r.PanelID));
        Assert.Equal(2, u2Total);

        // 只按条件裁剪，保留最新的 svSum 条
        await manager.DeleteAsyncByConfig(r => r.UnitID == "U1", 1);
        // The U1 rows are P1, P2 and P4; keeping the newest 1 leaves P4, U2's rows are untouched,
        // and P5, P4, P3 remain.
        Assert.Equal(new[] { "P5", "P4", "P3" }, (await manager.GetListAsync(1)).Select(r => r.PanelID));

        // The three remaining rows are removed by id, by id list and by predicate, one each.
        await manager.DeleteAsync(3);
        await manager.DeleteManyAsync(new List<long> { 4 });
        await manager.DeleteAsync(r => r.PanelID == "P5");
        Assert.Equal(0, await manager.GetCountAsync(r => true));
    }

    [Fact]
    public async Task Work_layout_job_history_keeps_each_type_to_its_total()
    {
        // Receive is capped at 12 and Send at 20, and each type is trimmed on its own.
        var history = Manager(new WorkLayoutConfig { ReceiveHistoryTotal = 12, SendHistoryTotal = 20 }).JobDataHistoryManager;
        await history.AddReceiveSendHistory(JobDataHistoryType.Send, new TestJob { JobID = "S1" });
        await history.AddReceiveSendHistory(JobDataHistoryType.Send, new TestJob { JobID = "S2" });
        // The 13th receive passes the cap of 12, so J1 is dropped and J2 to J13 remain.
        for (var i = 1; i <= 13; i++)
        {
            await history.AddReceiveSendHistory(JobDataHistoryType.Receive, new TestJob { JobID = "J" + i });
        }

        Assert.Equal("J13", history.LastJobData.JobID);
        // The pages run oldest first with 10 rows per page: J2 to J11, then J12 and J13.
        var (page1, total) = await history.GetListAndCountAsync(JobDataHistoryType.Receive, 1);
        var (page2, _) = await history.GetListAndCountAsync(JobDataHistoryType.Receive, 2);
        Assert.Equal(12, total);
        Assert.Equal(Enumerable.Range(2, 12).Select(i => "J" + i), page1.Concat(page2).Select(r => r.JobID));
        Assert.Equal(10, page1.Count);
        // Each record stores the job serialized as JSON, which deserializes back to the same
        // JobID.
        Assert.Equal("J2", JsonSerializer.Deserialize<TestJob>(page1[0].JobDataJsonStr).JobID);
        Assert.Equal(2, (await history.GetListAndCountAsync(JobDataHistoryType.Send, 1)).resTotalRecordCount);
        // The 14 records are 12 receives plus 2 sends.
        Assert.Equal(14, await history.GetHistoryCount(0, 0));

        // Keeping 3 receives leaves the newest: J11, J12 and J13.
        await history.DeleteAsyncByConfig(JobDataHistoryType.Receive, 3);
        var (kept, _) = await history.GetListAndCountAsync(JobDataHistoryType.Receive, 1);
        Assert.Equal(new[] { "J11", "J12", "J13" }, kept.Select(r => r.JobID));
    }

    [Fact]
    public async Task Job_data_history_of_the_other_version_keeps_each_type_to_its_total()
    {
        // This version uses BaseJobDataHistoryType and caps Receive at 2, so J1 is dropped when J3
        // arrives.
        var history = new Managers.JobDatas.JobDataHistoryManager<TestJob>(_repository, new WorkLayoutConfig { ReceiveHistoryTotal = 2 });
        await history.AddReceiveSendHistory(BaseJobDataHistoryType.Send, new TestJob { JobID = "S1" });
        foreach (var id in new[] { "J1", "J2", "J3" })
        {
            await history.AddReceiveSendHistory(BaseJobDataHistoryType.Receive, new TestJob { JobID = id });
        }

        Assert.Equal("J3", history.LastJobData.JobID);
        var (rows, total) = await history.GetListAndCountAsync(BaseJobDataHistoryType.Receive, 1);
        Assert.Equal(new[] { "J2", "J3" }, rows.Select(r => r.JobID));
        Assert.Equal(2, total);
        // The 3 records are 2 receives plus 1 send.
        Assert.Equal(3, await history.GetHistoryCount(0, 0));

        // Keeping 1 receive leaves J3, and the send survives, so 2 records remain.
        await history.DeleteAsyncByConfig(BaseJobDataHistoryType.Receive, 1);
        Assert.Equal(2, await history.GetHistoryCount(0, 0));
        Assert.Equal("J3", (await history.GetAsync(r => r.HistoryType == BaseJobDataHistoryType.Receive)).JobID);
    }

    [Fact]
    public void Job_status_follows_panel_and_job_id_and_equality_is_null_safe_and_hashes_alike()
    {
        // A JobID of only whitespace counts as no job, so a slot with a panel and " " is
        // ProdlOnly, the same as a null job.
        Assert.Equal(new[] { JobDataStatus.Empty, JobDataStatus.ProdlOnly, JobDataStatus.ProdlOnly, JobDataStatus.DataOnly, JobDataStatus.Both },
            new[] { Slot(false, null), Slot(true, null), Slot(true, " "), Slot(false, "J1"), Slot(true, "J1") }.Select(s => s.JobDataStatus));

        Assert.True(Slot(false, null).Equals(Slot(false, null)));
        Assert.True(Slot(true, "J1").Equals(Slot(true, "J1")));
        Assert.False(Slot(true, "J1").Equals(Slot(true, "J2")));
        Assert.False(Slot(true, "J1").Equals(Slot(false, "J1")));

        Assert.True(Unit("U1", Slot(false, null), Slot(true, "J1")).Equals(Unit("U1", Slot(false, null), Slot(true, "J1"))));
        // Slot order matters: the same slots in a different order make unequal units.
        Assert.False(Unit("U1", Slot(false, null), Slot(true, "J1")).Equals(Unit("U1", Slot(true, "J1"), Slot(false, null))));
        Assert.False(Unit("U1").Equals(Unit("U2")));
        // Unit("U1") passes an empty params array, which is not equal to a unit whose JobDataInfos
        // were never set; two such unset units are equal.
        Assert.False(Unit("U1").Equals(new UnitInfo<TestJob> { UnitID = "U1" }));
        Assert.True(new UnitInfo<TestJob> { UnitID = "U1" }.Equals(new UnitInfo<TestJob> { UnitID = "U1" }));
        // Equal units hash alike, so the set keeps one of the two.
        Assert.Single(new HashSet<UnitInfo<TestJob>> { Unit("U1", Slot(false, null), Slot(true, "J1")), Unit("U1", Slot(false, null), Slot(true, "J1")) });
    }
}
