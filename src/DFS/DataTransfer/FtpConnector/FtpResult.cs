/*
 * Outcome of an FTP call. FtpDataTransfer fills ErrorMessage only on failure.
 */
namespace Garretor.CIM.DFS.DataTransfer.FtpConnector;

public class FtpResult 
{
    public bool IsSuccess { get; set; }
    public string ErrorMessage { get; set; }
}
