using Garretor.CIM.DFS.Customer;
using Garretor.CIM.DFS.DataTransfer.FtpConnector;
using Garretor.CIM.DFS.Ruler.Content;
using Garretor.CIM.DFS.Ruler.File;

namespace Garretor.Comms.DFS {
    /// <summary>
    /// DFS的设置类
    /// </summary>
    public class DfsOptions {
        /// <summary>
        /// 本地持久设置
        /// </summary>
        public FilePersistOptions LocalPersistence { get; set; } = new FilePersistOptions();
        /// <summary>
        /// FTP数据传输的设置
        /// </summary>
        public FtpDataTransferOptions FtpDataTransfer { get; set; } = new FtpDataTransferOptions();
        /// <summary>
        /// 线体的设置
        /// </summary>
        public LineOptions Line { get; set; } = new LineOptions();
        /// <summary>
        /// 内容格式的设置
        /// </summary>
        public ContentFormatOptions ContentFormat { get; set; } = new ContentFormatOptions();
    }
}
