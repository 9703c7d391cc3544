namespace Garretor.CIM.DFS.DataTransfer;

/// <summary>
/// 传输模式
/// </summary>
public enum TransferMode : byte
{
    /// <summary>
    /// Ftp模式
    /// </summary>
    Ftp,

    /// <summary>
    /// http
    /// </summary>
    Http
}
