using System.Collections.Generic;

namespace Garretor.CIM.DFS.DataTransfer.FtpConnector;
/// <summary>
/// FTP服务器组
/// </summary>
public class FtpServerCollection : Dictionary<string, FtpServer>
{
}
