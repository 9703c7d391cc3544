/*
 * Extends the FTP upload contract with remote directory creation, which also reports an FtpResult.
 */
using System.Threading;
using System.Threading.Tasks;

using Garretor.CIM.DFS.Ruler;
using Garretor.CIM.DFS.DataTransfer.FtpConnector;

namespace Garretor.CIM.DFS.DataTransfer;

public interface IFtpDataTransfer : IDataTransfer<FtpResult>
{
    Task<FtpResult> MakeDirAsync(INamingRulerResultExpression remoteDirectoryExpression, CancellationToken token = default);
}
