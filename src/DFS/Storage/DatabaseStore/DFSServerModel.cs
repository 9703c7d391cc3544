using System;

namespace Garretor.CIM.DFS.Storage.DatabaseStore
{
    /// <summary>
    /// 服务器端存储模型
    /// </summary>
    public class DFSServerModel
    {
        /// <summary>
        /// 服务器目录
        /// </summary>
        public string ServerDirectory { get; set; }

        /// <summary>
        /// 系统生成Id
        /// </summary>
        public string PanelId { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public DfsStatus Status { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 服务器Ip
        /// </summary>
        public string ServerIp { get; set; }

        /// <summary>
        /// 上传日期
        /// </summary>
        public DateTime? UploadTime { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileType { get; set; }
    }
}
