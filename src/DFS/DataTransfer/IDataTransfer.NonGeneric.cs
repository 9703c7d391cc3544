/*
 * Declares the non-generic contract for sending local files to an FTP server, where the target
 * folder and optional new file name come from naming-ruler expressions. Each operation is
 * asynchronous and returns an FtpResult; only the uploads accept a cancellation token.
 */
using Garretor.CIM.DFS.DataTransfer.FtpConnector;
using Garretor.CIM.DFS.Ruler;

using System.Threading;
using System.Threading.Tasks;

namespace Garretor.CIM.DFS.DataTransfer
{
    /// <summary>
    /// 定义数据传输接口
    /// </summary>
    public interface IDataTransfer
    {
        TransferMode Mode { get; }

        /// <summary>
        /// 异步上传文件到FTP服务器（不改文件名）
        /// </summary>
        Task<FtpResult> UploadAsync(string localFilePath, INamingRulerResultExpression remoteDirectoryExpression, CancellationToken token = default);

        /// <summary>
        /// 异步上传文件到FTP服务器（改文件名）
        /// </summary>
        Task<FtpResult> UploadAsync(string localFilePath, INamingRulerResultExpression remoteDirectoryExpression, INamingRulerResultExpression remoteFileNameExpression, CancellationToken token = default);

        /// <summary>
        /// 创建服务端目录
        /// </summary>
        Task<FtpResult> MakeDirAsync(INamingRulerResultExpression remoteDirectoryExpression);
    }
}
