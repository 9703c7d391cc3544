/*
 * Supplies the FTP servers that data transfers use.
 */
using Garretor.CIM.DFS.DataTransfer.FtpConnector;

namespace Garretor.CIM.DFS.DataTransfer
{
    public interface IFtpDataTransferOptions
    {
        FtpServerCollection ServerCollection { get; }
    }
}
