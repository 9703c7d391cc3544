namespace Garretor.CIM.DFS.Storage.DatabaseStore
{
    /// <summary>
    /// 本地存储模型
    /// </summary>
    public class DFSLocalModel
    {
        /// <summary>
        /// 本地目录
        /// </summary>
        public string LocalDirectory { get; set; }

        /// <summary>
        /// 本地路径
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 本地文件名
        /// </summary>
        public string LocalFileName { get; set; }

        /// <summary>
        /// 系统生成Id
        /// </summary>
        public string PanelId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public DfsStatus Status { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileType { get; set; }
    }
}
