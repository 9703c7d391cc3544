/*
 * Generic upload contract whose result type must be a class with a parameterless constructor.
 * IFtpDataTransfer binds it to FtpResult. Remote locations are given as naming-rule expressions,
 * not as raw paths.
 */
using Garretor.CIM.DFS.DataTransfer.FtpConnector;
using Garretor.CIM.DFS.Ruler;
using System.Threading;
using System.Threading.Tasks;

namespace Garretor.CIM.DFS.DataTransfer;

/// <summary>
/// The new() constraint lets implementations create a TResult without knowing its concrete type.
/// </summary>
public interface IDataTransfer<TResult> where TResult : class, new()
{
    /// <summary>
    ///  上传文件，以原文件名上传
    ///  如果上传目录不存在则自动创建多级目录
    /// </summary>
    /// <param name="localFilePath">文件本地路径</param>
    /// <param name="remoteDirectoryExpression">远程服务器目录目录规则表达式</param>
    /// <returns></returns>
    Task<TResult> UploadAsync(string localFilePath, INamingRulerResultExpression remoteDirectoryExpression, CancellationToken token = default);
    /// <summary>
    ///     上传文件
    /// </summary>
    /// <param name="localFilePath">文件本地路径</param>
    /// <param name="remoteDirectoryExpression">远程服务器目录目录规则表达式</param>
    /// <param name="remoteFileNameExpression">远程服务器文件名目录规则式</param>
    /// <returns></returns>
    Task<TResult> UploadAsync(string localFilePath, INamingRulerResultExpression remoteDirectoryExpression, INamingRulerResultExpression remoteFileNameExpression, CancellationToken token = default);
}
