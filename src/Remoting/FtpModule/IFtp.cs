using FluentFTP;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Garretor.CIM.Remoting.FtpModule
{
    /// <summary>
    /// FTP access to the host system. Each call returns a status or count instead of throwing on
    /// transfer failure; dispose to release the connection.
    /// </summary>
    public interface IFtp : IDisposable
    {

        #region 属性

        /// <summary>
        /// Number of extra attempts made when a transfer fails.
        /// </summary>
        int RetryTimes { get; set; }

        /// <summary>
        /// 是否已经连接
        /// </summary>
        bool IsConnected { get; }

        #endregion


        #region 普通方法

        /// <summary>
        /// 清除状态信息
        /// </summary>
        void Clean();

        /// <summary>
        /// 连接到指定服务器
        /// </summary>
        /// <returns>成功返回true，否则返回false</returns>
        bool Connect();

        /// <summary>
        /// 连接到指定服务器-异步
        /// </summary>
        /// <param name="token"></param>
        /// <returns>成功返回true，否则返回false</returns>
        Task<bool> ConnectAsync(CancellationToken token = default);

        /// <summary>
        /// 取消连接
        /// </summary>
        void DisConnect();

        /// <summary>
        /// 取消连接-异步
        /// </summary>
        /// <param name="token"></param>
        /// <exception cref="OperationCanceledException"></exception>
        Task DisConnectAsync(CancellationToken token = default);

        /// <summary>
        /// 从服务器上将指定文件下载至本地文件夹
        /// </summary>
        /// <param name="localDirectory">本地目录</param>
        /// <param name="remotePath">服务器文件路径</param>
        /// <returns>下载状态</returns>
        FtpStatus DownloadFile(string localDirectory, string remotePath);

        /// <summary>
        /// 从服务器上将指定文件下载至本地文件夹-异步
        /// </summary>
        /// <param name="localDirectory">本地目录</param>
        /// <param name="remotePath">服务器文件路径</param>
        /// <param name="token"></param>
        /// <returns>下载状态</returns>
        Task<FtpStatus> DownloadFileAsync(string localDirectory, string remotePath, CancellationToken token = default);

        /// <summary>
        /// 从服务器上将指定多个文件下载至本地文件夹
        /// </summary>
        /// <param name="localDirectory">本地目录</param>
        /// <param name="remoteFiles">文件列表</param>
        /// <returns>成功下载的文件数量</returns>
        int DownloadFiles(string localDirectory, IEnumerable<string> remoteFiles);

        /// <summary>
        /// 从服务器上将指定多个文件下载至本地文件夹-异步
        /// </summary>
        /// <param name="localDirectory">本地目录</param>
        /// <param name="remoteFiles">文件列表</param>
        /// <param name="token"></param>
        /// <returns>成功下载的文件数量</returns>
        Task<int> DownloadFilesAsync(string localDirectory, IEnumerable<string> remoteFiles, CancellationToken token = default);

        /// <summary>
        /// 判断当前目录下指定的子目录是否存在
        /// </summary>
        /// <param name="remotePath">远程服务器ftp路径</param>
        bool IsDirExists(string remotePath);

        /// <summary>
        /// 判断当前目录下指定的子目录是否存在-异步
        /// </summary>
        /// <param name="remotePath">远程服务器ftp路径</param>
        /// <param name="token"></param>
        Task<bool> IsDirExistsAsync(string remotePath, CancellationToken token = default);

        /// <summary>
        /// 判断当前目录下指定的文件是否存在
        /// </summary>
        /// <param name="remotePath">远程服务器ftp文件路径</param>
        bool IsFileExists(string remotePath);

        /// <summary>
        /// 判断当前目录下指定的文件是否存在-异步
        /// </summary>
        /// <param name="remotePath">远程服务器ftp文件路径</param>
        /// <param name="token"></param>
        Task<bool> IsFileExistsAsync(string remotePath, CancellationToken token = default);

        /// <summary>
        /// 列出文件夹下的所有项目
        /// </summary>
        /// <param name="remoteDirectory">服务器文件夹绝对路径</param>
        List<string> ListDirectory(string remoteDirectory, ListType listType);

        /// <summary>
        /// 列出文件夹下的所有项目-异步
        /// </summary>
        /// <param name="remoteDirectory">服务器文件夹绝对路径</param>
        /// <param name="token"></param>
        Task<List<string>> ListDirectoryAsync(string remoteDirectory, ListType listType, CancellationToken token = default);

        /// <summary>
        /// 创建服务器远程目录
        /// </summary>
        /// <param name="remoteDic">远程服务器文件目录</param>
        bool MakeDir(string remoteDic);

        /// <summary>
        /// 创建服务器远程目录-异步
        /// </summary>
        /// <param name="remoteDic">远程服务器文件目录</param>
        /// <param name="token"></param>
        Task<bool> MakeDirAsync(string remoteDic, CancellationToken token = default);

        /// <summary>
        /// 上传文件到远程服务器
        /// </summary>
        /// <param name="localFilePath">本地文件完整路径</param>
        /// <param name="remoteDirectory">服务器文件相对路径</param>
        /// <returns>上传状态</returns>
        FtpStatus UploadFile(string localFilePath, string remoteDirectory);

        /// <summary>
        /// 上传文件到远程服务器-异步
        /// </summary>
        /// <param name="localFilePath">本地文件完整路径</param>
        /// <param name="remoteDirectory">服务器文件相对路径</param>
        /// <param name="token"></param>
        /// <returns>上传状态</returns>
        Task<FtpStatus> UploadFileAsync(string localFilePath, string remoteDirectory, CancellationToken token = default);

        /// <summary>
        /// 上传文件到远程服务器-异步
        /// </summary>
        /// <param name="localFilePath">本地文件完整路径</param>
        /// <param name="remoteDirectory">服务器文件相对路径</param>
        /// <param name="remoteFileName">远程文件名</param>
        /// <param name="token"></param>
        /// <returns>上传状态</returns>
        Task<FtpStatus> UploadFileAsync(string localFilePath, string remoteDirectory, string remoteFileName, CancellationToken token = default);

        /// <summary>
        /// 上传文件到远程服务器
        /// </summary>
        /// <param name="localFilePath">本地文件完整路径</param>
        /// <param name="remoteDirectory">服务器文件相对路径</param>
        /// <returns>上传状态</returns>
        FtpStatus UploadFile(string localFilePath, string remoteDirectory, string remoteFileName);

        /// <summary>
        /// 批量上传文件到远程服务器
        /// </summary>
        /// <param name="localFilePaths">本地文件完整路径集合</param>
        /// <param name="remoteDic">服务器文件相对路径</param>
        /// <returns>成功的数量</returns>
        int UploadFiles(IEnumerable<string> localFilePaths, string remoteDic);

        /// <summary>
        /// 批量上传文件到远程服务器-异步
        /// </summary>
        /// <param name="localFilePaths">本地文件完整路径集合</param>
        /// <param name="remoteDic">服务器文件相对路径</param>
        /// <param name="token"></param>
        /// <returns>成功的数量</returns>
        Task<int> UploadFilesAsync(IEnumerable<string> localFilePaths, string remoteDic, CancellationToken token = default);

        #endregion


    }

    /// <summary>
    /// 枚举类型
    /// </summary>
    public enum ListType : byte
    {
        /// <summary>
        /// Filter for ListDirectory: All returns every entry, the other values keep only files,
        /// directories or links.
        /// </summary>
        All = 0,
        File = 1,
        Directory = 2,
        Link = 3
    }
}
