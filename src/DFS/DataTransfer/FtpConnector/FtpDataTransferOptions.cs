
/*
 * Carries a FtpServerCollection: FtpServer entries keyed by string.
 */
namespace Garretor.CIM.DFS.DataTransfer.FtpConnector;

 public class FtpDataTransferOptions 
{
    public FtpServerCollection ServerCollection { get; set; }
}
