namespace Garretor.CIM.Managers.LinkSignals
{
    /// <summary>
    /// Settings for the handshake polling. The two Show flags decide whether each side is read and
    /// written at all.
    /// </summary>
    public class LinkSignalConfig
    {
        /// <summary>
        /// 开启联机信号日志记录
        /// </summary>
        public bool LinkSignalLog { get; set; } = false;
        /// <summary>
        /// 开启下游联机显示
        /// </summary>
        public bool DownstreamInlineShow { get; set; } = true;
        /// <summary>
        /// 开启上游联机显示
        /// </summary>
        public bool UpstreamInlineShow { get; set; } = true;
        /// <summary>
        /// 获取信号更新周期
        /// </summary>
        public int RefreshGetCycle { get; set; } = 30;
        /// <summary>
        /// 设置信号更新周期
        /// </summary>
        public int RefreshSetCycle { get; set; } = 20;

        /// <summary>
        /// 设备定义信号数量↑ ↓
        /// </summary>
        public int SignalCount { get; set; } = 32;
    }
}
