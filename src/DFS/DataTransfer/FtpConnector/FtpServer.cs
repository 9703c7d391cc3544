
namespace Garretor.CIM.DFS.DataTransfer.FtpConnector;

/// <summary>
/// FTP服务器
/// </summary>
public class FtpServer
{
    /// <summary>
    /// Ip
    /// </summary>
    public string Ip { get; set; }
    /// <summary>
    /// FTP登录用户名
    /// </summary>
    public string UserId { get; set; }
    /// <summary>
    /// FTP登录密码
    /// </summary>
    public string Password { get; set; }
    /// <summary>
    /// 端口
    /// </summary>
    public int Port { get; set; }
}
