/*
 * Uploads local files to an FTP server and creates remote directories, reporting the outcome as an
 * FtpResult. Each instance builds one IFtp client from an FtpServer in its constructor, keeps it
 * for every call, and releases it on Dispose. Remote locations come from naming-rule expressions
 * and are passed on as their ToString() text. A FtpStatus.Failed reply is turned into an exception
 * so it goes through the same catch block as a thrown error. That block logs through the
 * overridable ErrorHandling overloads and returns a failed result instead of rethrowing.
 */
using FluentFTP;
using Garretor.CIM.Extensions;
using Garretor.CIM.Remoting.FtpModule;
using Garretor.CIM.DFS.Ruler;
using Garretor.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Garretor.CIM.DFS.DataTransfer.FtpConnector;

public class FtpDataTransfer : IFtpDataTransfer, IDisposable
{
    private readonly IFtp _ftp;
    /// <summary>
    /// Set once by Dispose(bool), so a second Dispose call does not release _ftp again.
    /// </summary>
    private bool _disposed;
    private readonly ILogger _logger;
    private readonly FtpDataTransferOptions _ftpDataTransferOptions;
    /// <summary>
    /// Ip, Port, UserId and Password are read once here. Changing ftpServer afterwards does not
    /// change this instance's client. The logger is created from the runtime type.
    /// </summary>
    public FtpDataTransfer(FtpServer ftpServer, FtpDataTransferOptions options)
    {
        _ftpDataTransferOptions = options;
        _ftp = new Ftp(ftpServer.Ip, ftpServer.Port, ftpServer.UserId, ftpServer.Password);
        _logger = LoggerFactory.Instance.CreateLogger(GetType());
    }

    /// <summary>
    /// 上传文件，以原文件名上传，
    /// 如果上传目录不存在则自动创建多级目录
    /// </summary>
    /// <param name="localFilePath">文件本地路径</param>
    /// <param name="remoteDirectoryExpression">远程服务器目录目录规则表达式</param>
    /// <returns></returns>
    public async Task<FtpResult> UploadAsync(string localFilePath, INamingRulerResultExpression remoteDirectoryExpression, CancellationToken token = default)
    {
        // These checks sit outside the try, so anything they throw reaches the caller rather than
        // becoming a failed FtpResult.
        Check.NotNull(localFilePath, nameof(localFilePath));
        Check.NotNull(remoteDirectoryExpression, nameof(remoteDirectoryExpression));
        try
        {
            _logger.LogInformation("<FtpDataTransfer>开始上传ftp文件：\r\n{@value}", new
            {
                LocalFilePath = localFilePath,
                RemoteDirectory = remoteDirectoryExpression.ToString()
            });
            // A cancelled token surfaces here as an exception and is caught below, returning
            // IsSuccess false.
            // Ftp 以 Failed 应答（如本地文件不存在、连接失败）时按失败处理
            if (await _ftp.UploadFileAsync(localFilePath, remoteDirectoryExpression.ToString(), token) == FtpStatus.Failed)
                throw new InvalidOperationException($"FTP上传失败：{localFilePath}");
        }
        catch (Exception ex)
        {
            // Logs the failure together with the local path. The exception is not rethrown; its
            // message text goes into the result.
            ErrorHandling(ex, localFilePath);
            return new FtpResult { IsSuccess = false, ErrorMessage = ex.InnerAggregateMessage() };
        }
        // Reached only when UploadFileAsync returned a status other than Failed and nothing threw.
        return new FtpResult { IsSuccess = true };
    }

    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="localFilePath">文件本地路径</param>
    /// <param name="remoteDirectoryExpression">远程服务器目录目录规则表达式</param>
    /// <param name="remoteFileNameExpression">远程服务器文件名目录规则式</param>
    /// <returns></returns>
    public async Task<FtpResult> UploadAsync(string localFilePath, INamingRulerResultExpression remoteDirectoryExpression, INamingRulerResultExpression remoteFileNameExpression, CancellationToken token = default)
    {
        // remoteFileNameExpression is not checked here. A null value throws inside the try, during
        // logging, and comes back as a failed result.
        Check.NotNull(localFilePath, nameof(localFilePath));
        Check.NotNull(remoteDirectoryExpression, nameof(remoteDirectoryExpression));
        try
        {
            _logger.LogInformation("<FtpDataTransfer>开始上传ftp文件：\r\n{@value}", new
            {
                LocalFilePath = localFilePath,
                RemoteDirectory = remoteDirectoryExpression.ToString(),
                RemoteFileName = remoteFileNameExpression.ToString(),
            });
            // Passes both the directory text and the file-name text, so the remote name comes from
            // the rule expression rather than from the local file.
            if (await _ftp.UploadFileAsync(localFilePath, remoteDirectoryExpression.ToString(), remoteFileNameExpression.ToString(), token) == FtpStatus.Failed)
                throw new InvalidOperationException($"FTP上传失败：{localFilePath}");
        }
        catch (Exception ex)
        {
            ErrorHandling(ex, localFilePath);
            return new FtpResult { IsSuccess = false, ErrorMessage = ex.InnerAggregateMessage() };
        }
        return new FtpResult { IsSuccess = true };
    }

    /// <summary>
    /// Success here only means that MakeDirAsync did not throw. A null expression fails inside the
    /// try and returns IsSuccess false.
    /// </summary>
    public async Task<FtpResult> MakeDirAsync(INamingRulerResultExpression remoteDirectoryExpression, CancellationToken token = default)
    {
        try
        {
            await _ftp.MakeDirAsync(remoteDirectoryExpression.ToString(), token);
        }
        catch (Exception ex)
        {
            ErrorHandling(ex);
            return new FtpResult { IsSuccess = false, ErrorMessage = ex.InnerAggregateMessage() };
        }
        return new FtpResult { IsSuccess = true };
    }

    /// <summary>
    /// Virtual, so derived classes can change failure logging. MakeDirAsync uses this overload
    /// because it has no local file path to report.
    /// </summary>
    protected virtual void ErrorHandling(Exception exception)
    {
        _logger.LogError("DFS系统发生错误：\r\n{@value}", exception.ToString());
    }

    protected virtual void ErrorHandling(Exception exception, string filePath)
    {
        _logger.LogError("DFS系统发生错误：\r\n{@value}", new { FilePath = filePath, Error = exception.ToString() });
    }

    /// <summary>
    /// FTP对象销毁时断开FTP连接
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this); // 避免析构函数调用
    }

    /// <summary>
    /// With disposing false, only the flag is set and _ftp is left untouched.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                // 释放托管资源
                _ftp?.Dispose();
            }
            _disposed = true;
        }
    }
}
