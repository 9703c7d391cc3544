using System.Collections.Generic;

namespace Garretor.CIM.Managers.WorkLayouts {
    /// <summary>
    /// 料架Layout配置档
    /// </summary>
    public class WorkLayoutConfig {
        /// <summary>
        /// 料实布局，料架放置行数
        /// </summary>
        public int TablePanelRowCount { get; set; } = 4;

        /// <summary>
        /// 料实布局，料架放置列数
        /// </summary>
        public int TablePanelColumnCount { get; set; } = 10;

        /// <summary>
        /// 批次信息列高
        /// </summary>
        public int JobDataInfoHeight { get; set; } = 32;

        /// <summary>
        /// 空料框颜色
        /// </summary>
        public string EmptyColor { get; set; } = "Silver";

        /// <summary>
        /// 实物与数据对应
        /// </summary>
        public string ProdlOnlyColor { get; set; } = "Yellow";

        /// <summary>
        /// 只有数据MES告知
        /// </summary>
        public string DataOnlyColor { get; set; } = "Red";

        /// <summary>
        /// 有实物的料实背景颜色
        /// </summary>
        public string BothColor { get; set; } = "Lime";

        /// <summary>
        /// Refresh料实列表的周期(Tick毫秒)
        /// </summary>
        /// <value>The refresh cycle.</value>
        public int RefreshCycle { get; set; } = 500;

        /// <summary>
        /// 查看料实布局中料架的已处理料架除去履历保存条数,default=100
        /// removeFlag为11,20的可以删除;删除多余部分表保持条数为removeHistoryTotal条
        /// </summary>
        public int RemoveHistoryTotal { get; set; } = 100;

        /// <summary>
        /// 單元Vision3單邊寬度
        /// </summary>
        public int JobDataColumnWidth { get; set; } = 480;

        /// <summary>
        /// 單元Vision有幾邊
        /// </summary>
        public int JobDataColumnCount { get; set; } = 2;

        /// <summary>
        /// 是否顯示歷史,default=false
        /// </summary>
        public bool JobDataHistoryShow { get; set; } = false;

        /// <summary>
        /// 換行翻頁履歷_投入保存的條數,default=20
        /// </summary>
        public int ReceiveHistoryTotal { get; set; } = 20;

        /// <summary>
        /// 換行翻頁履歷_排除保存的條數,default=20
        /// </summary>
        public int SendHistoryTotal { get; set; } = 20;

        /// <summary>
        /// 批次與層信息面板佔整體寬度百分比,default=60
        /// </summary>
        public int JobIDVisionPanelPrecentage { get; set; } = 60;

        /// <summary>
        /// 批次與層信息面板的高度,default=30
        /// </summary>
        public int JobIDVisionHeight { get; set; } = 30;

        /// <summary>
        /// 料實布局的RemoveFlag
        /// </summary>
        public Dictionary<int, string> RemoveFlag { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// 料實布局的ReasonCode
        /// </summary>
        public Dictionary<int, string> RemoveReasonCode { get; set; } = new Dictionary<int, string>();
    }
}
