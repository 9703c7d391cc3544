/*
 * Wraps one FluentFTP client with connect-on-demand helpers for listing, uploading, downloading,
 * existence checks and directory creation, each in a blocking and an async form. The constructor
 * stores host, port and credentials and builds the client through Initialize. Every operation then
 * calls Connect or ConnectAsync first, which opens a session only when none is open, so callers
 * need not connect explicitly. When that call reports no connection, the operation returns Failed,
 * 0, false or an empty list without further server work. Uploads overwrite existing remote files,
 * and Clean and Dispose release the client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FluentFTP;

namespace Garretor.CIM.Remoting.FtpModule {
    /// <summary>
    /// Ftp操作类
    /// </summary>
    public class Ftp : IFtp, IDisposable {
        /// <summary>
        /// Built once in Initialize and shared by every operation. Its IsConnected state decides
        /// whether Connect opens a new session.
        /// </summary>
        private FtpClient _ftpClient;
        private readonly string _ip;
        private readonly int _port;
        private readonly string _userID;
        private readonly string _password;
        /// <summary>
        /// The default of 3 is copied into the client's RetryAttempts when Initialize builds it.
        /// </summary>
        private int _retryTimes = 3;
        private bool _disposed;

        /// <summary>
        /// 网络操作失败重试次数
        /// </summary>
        public int RetryTimes {
            get => _retryTimes;
            // Also pushes the value into an already-built client, so a change after construction
            // takes effect right away.
            set {
                _retryTimes = value;
                if (this._ftpClient != null) {
                    this._ftpClient.RetryAttempts = value;
                }
            }
        }

        /// <summary>
        /// 构造函数Ftp
        /// </summary>
        /// <param name="ip">ftp的IP地址</param>
        /// <param name="userId">用户名</param>
        /// <param name="password">密码</param>
        public Ftp(string ip, string userId, string password) : this(ip, 21, userId, password) { }

        /// <summary>
        /// 构造函数Ftp
        /// </summary>
        /// <param name="ip">ftp的IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="userId">用户名</param>
        /// <param name="password">密码</param>
        public Ftp(string ip, int port, string userId, string password) {
            // Arguments are passed to Check.NotNull before anything is stored or the client is
            // built.
            Check.NotNull(ip, nameof(ip));
            Check.NotNull(userId, nameof(userId));
            Check.NotNull(password, nameof(password));

            this._ip = ip;
            this._port = port;
            this._userID = userId;
            this._password = password;

            // Initialize is virtual and runs inside this constructor. An override therefore
            // executes before a derived class's constructor body has run, and sees only fields set
            // by field initializers.
            Initialize();
        }

        /// <summary>
        /// 构造一个FtpClient类并初始化属相数据
        /// </summary>
        protected virtual void Initialize() {
            // Uses the stored connection details and the retry count that is current at this
            // moment.
            this._ftpClient = new FtpClient(this._ip, this._port, this._userID, this._password) {
                RetryAttempts = this._retryTimes
            };
        }

        /// <summary>
        /// 是否处于连接状态
        /// </summary>
        public bool IsConnected {
            get { return this._ftpClient.IsConnected; }
        }

        /// <summary>
        /// 连接ftp连接
        /// </summary>
        /// <returns>true表示成功，false表示失败</returns>
        public bool Connect() {
            // Skips connecting when a session is already open, so every operation can call this
            // before its work without reconnecting. Exceptions from the client's Connect are not
            // caught here and reach the caller.
            if (!this._ftpClient.IsConnected) {
                this._ftpClient.Connect();
            }

            // Reports the state after the attempt, which is what each operation checks before
            // doing its work.
            return this._ftpClient.IsConnected;
        }

        /// <inheritdoc/>
        public async Task<bool> ConnectAsync(CancellationToken token = default) {
            // Same rule as Connect, with the token passed to the client's async connect.
            if (!this._ftpClient.IsConnected) {
                await this._ftpClient.ConnectAsync(token);
            }

            return this._ftpClient.IsConnected;
        }


        /// <summary>
        /// 断开ftp连接
        /// </summary>
        public void DisConnect() {
            // Guarded so that calling this on an unconnected client does nothing.
            if (this._ftpClient.IsConnected) {
                this._ftpClient.Disconnect();
            }
        }

        /// <inheritdoc/>
        public async Task DisConnectAsync(CancellationToken token = default) {
            if (this._ftpClient.IsConnected) {
                await this._ftpClient.DisconnectAsync(token);
            }
        }

        /// <inheritdoc/>
        public List<string> ListDirectory(string remoteDirectory, ListType listType) {
            var fileNames = new List<string>();

            // 连接失败
            if (!Connect()) {
                // An empty list comes back both when the connection fails and when the directory
                // has no matching entries, so the result alone cannot tell the two apart.
                return fileNames;
            }

            // Fetches all entries in one listing, then filters them by type locally.
            var fileItems = this._ftpClient.GetListing(remoteDirectory);
            foreach (var item in fileItems) {
                // File, Directory and Link keep only entries of that type. Any other ListType
                // value keeps every entry, so a listing of two files and one folder yields three
                // names.
                if (listType == ListType.File) {
                    if (item.Type == FtpFileSystemObjectType.File) {
                        fileNames.Add(item.Name);
                    }
                } else if (listType == ListType.Directory) {
                    if (item.Type == FtpFileSystemObjectType.Directory) {
                        fileNames.Add(item.Name);
                    }
                } else if (listType == ListType.Link) {
                    if (item.Type == FtpFileSystemObjectType.Link) {
                        fileNames.Add(item.Name);
                    }
                } else {
                    fileNames.Add(item.Name);
                }
            }

            return fileNames;
        }

        /// <inheritdoc/>
        public async Task<List<string>> ListDirectoryAsync(string remoteDirectory, ListType listType, CancellationToken token = default) {
            var fileNames = new List<string>();

            // 连接失败
            if (!await ConnectAsync(token)) {
                return fileNames;
            }
            // Mirrors ListDirectory, passing the token to both the connect and the listing.
            var fileItems = await this._ftpClient.GetListingAsync(remoteDirectory, token);
            foreach (var file in fileItems) {
                if (listType == ListType.File) {
                    if (file.Type == FtpFileSystemObjectType.File) {
                        fileNames.Add(file.Name);
                    }
                } else if (listType == ListType.Directory) {
                    if (file.Type == FtpFileSystemObjectType.Directory) {
                        fileNames.Add(file.Name);
                    }
                } else if (listType == ListType.Link) {
                    if (file.Type == FtpFileSystemObjectType.Link) {
                        fileNames.Add(file.Name);
                    }
                } else {
                    fileNames.Add(file.Name);
                }
            }

            return fileNames;
        }

        /// <inheritdoc/>
        public FtpStatus UploadFile(string localFilePath, string remoteDirectory) {
            var ret = FtpStatus.Failed;

            // 连接失败
            if (!Connect()) {
                // Debug.WriteLine is compiled only in DEBUG builds, so in other builds callers see
                // just the Failed status.
                Debug.WriteLine("未打开ftp连接");
                return ret;
            }

            // 检查本地文件是否存在
            if (!File.Exists(localFilePath)) {
                // Checked before opening the file, so a missing local file yields Failed rather
                // than an exception from OpenRead.
                Debug.WriteLine("本地文件不存在:" + localFilePath);
                return ret;
            }

            var fileInfo = new FileInfo(localFilePath);
            // The file keeps its local name under remoteDirectory.
            var remoteFilePath = Path.Combine(remoteDirectory, fileInfo.Name);
            // The stream stays open until the method returns, after the upload has finished, and
            // is then disposed.
            using var fs = fileInfo.OpenRead();
            // Overwrite replaces a remote file of the same name, and true asks the client to
            // create the remote directory if it does not exist.
            ret = this._ftpClient.Upload(fs, remoteFilePath,
                FtpRemoteExists.Overwrite, true);

            return ret;
        }

        /// <inheritdoc/>
        public async Task<FtpStatus> UploadFileAsync(string localFilePath, string remoteDirectory, CancellationToken token = default) {
            var ret = FtpStatus.Failed;

            // 连接失败
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return ret;
            }

            // 检查本地文件是否存在
            if (!File.Exists(localFilePath)) {
                Debug.WriteLine("本地文件不存在:" + localFilePath);
                return ret;
            }

            var fileInfo = new FileInfo(localFilePath);
            var remoteFilePath = Path.Combine(remoteDirectory, fileInfo.Name);
            using var fs = fileInfo.OpenRead();
            // Same steps as the blocking two-argument UploadFile, with the token also passed to
            // the upload.
            ret = await this._ftpClient.UploadAsync(fs, remoteFilePath,
                FtpRemoteExists.Overwrite, true, token: token);
            return ret;
        }

        /// <inheritdoc/>
        public async Task<FtpStatus> UploadFileAsync(string localFilePath, string remoteDirectory,string remoteFileName, CancellationToken token = default) {
            var ret = FtpStatus.Failed;

            // 连接失败
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return ret;
            }

            // 检查本地文件是否存在
            if (!File.Exists(localFilePath)) {
                Debug.WriteLine("本地文件不存在:" + localFilePath);
                return ret;
            }

            var fileInfo = new FileInfo(localFilePath);
            // Unlike the two-argument overloads, the remote name comes from remoteFileName, so the
            // file can be stored under a different name.
            var remoteFilePath = Path.Combine(remoteDirectory, remoteFileName);
            using var fs = fileInfo.OpenRead();
            // Same overwrite and create-directory settings as the other uploads.
            ret = await this._ftpClient.UploadAsync(fs, remoteFilePath,
                FtpRemoteExists.Overwrite, true, token: token);
            return ret;
        }

        /// <inheritdoc/>
        public FtpStatus UploadFile(string localFilePath, string remoteDirectory, string remoteFileName) {
            var ret = FtpStatus.Failed;

            // 连接失败
            if (!Connect()) {
                Debug.WriteLine("未打开ftp连接");
                return ret;
            }

            // 检查本地文件是否存在
            if (!File.Exists(localFilePath)) {
                Debug.WriteLine("本地文件不存在:" + localFilePath);
                return ret;
            }

            var fileInfo = new FileInfo(localFilePath);
            var remoteFilePath = Path.Combine(remoteDirectory, remoteFileName);
            using var fs = fileInfo.OpenRead();
            ret = this._ftpClient.Upload(fs, remoteFilePath,
                FtpRemoteExists.Overwrite, true);

            return ret;
        }

        /// <inheritdoc/>
        public int UploadFiles(IEnumerable<string> localFilePaths, string remoteDic) {
            if (!Connect()) {
                Debug.WriteLine("未打开ftp连接");
                // 0 here means no connection, but a successful connection that uploads nothing can
                // also return 0.
                return 0;
            }

            // 上传目录中的文件
            return this._ftpClient.UploadFiles(localFilePaths, remoteDic, FtpRemoteExists.Overwrite, true);
        }

        /// <inheritdoc/>
        public async Task<int> UploadFilesAsync(IEnumerable<string> localFilePaths, string remoteDic, CancellationToken token = default) {
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return 0;
            }

            // 上传目录中的文件
            return await this._ftpClient.UploadFilesAsync(localFilePaths, remoteDic, FtpRemoteExists.Overwrite, true, token: token);
        }

        /// <inheritdoc/>
        public FtpStatus DownloadFile(string localDirectory, string remotePath) {
            if (!Connect()) {
                Debug.WriteLine("未打开ftp连接");
                return FtpStatus.Failed;
            }

            if (!Directory.Exists(localDirectory)) {
                // Directory.CreateDirectory also creates missing parent folders, so the download
                // always has a target folder.
                Directory.CreateDirectory(localDirectory);
            }

            // 下载文件
            var localFilePath = Path.Combine(localDirectory, Path.GetFileName(remotePath));
            // The local file takes the last segment of remotePath. For example, remotePath
            // /out/report.txt with localDirectory D:\recv gives D:\recv\report.txt.
            return this._ftpClient.DownloadFile(localFilePath, remotePath);
        }

        /// <inheritdoc/>
        public async Task<FtpStatus> DownloadFileAsync(string localDirectory, string remotePath, CancellationToken token = default) {
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return FtpStatus.Failed;
            }

            if (!Directory.Exists(localDirectory)) {
                Directory.CreateDirectory(localDirectory);
            }

            // 下载文件
            var localFilePath = Path.Combine(localDirectory, Path.GetFileName(remotePath));
            // Passes FtpLocalExists.Overwrite, so an existing local file of the same name is
            // replaced.
            return await this._ftpClient.DownloadFileAsync(localFilePath, remotePath, FtpLocalExists.Overwrite, token: token);
        }

        /// <inheritdoc/>
        public int DownloadFiles(string localDirectory, IEnumerable<string> remoteFiles) {
            if (!Connect()) {
                Debug.WriteLine("未打开ftp连接");
                return 0;
            }

            if (!Directory.Exists(localDirectory)) {
                // Same local-folder preparation as DownloadFile before the batch download.
                Directory.CreateDirectory(localDirectory);
            }

            // 下载目录中的文件
            return this._ftpClient.DownloadFiles(localDirectory, remoteFiles);
        }

        /// <inheritdoc/>
        public async Task<int> DownloadFilesAsync(string localDirectory, IEnumerable<string> remoteFiles, CancellationToken token = default) {
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return 0;
            }

            if (!Directory.Exists(localDirectory)) {
                Directory.CreateDirectory(localDirectory);
            }

            // 下载目录中的文件
            return await this._ftpClient.DownloadFilesAsync(localDirectory, remoteFiles, token: token);
        }

        /// <inheritdoc/>
        public bool IsFileExists(string remotePath) {
            if (!Connect()) {
                Debug.WriteLine("未打开ftp连接");
                // False here means either that no connection was made or that the file is absent,
                // and the two are not distinguished.
                return false;
            }

            return this._ftpClient.FileExists(remotePath);
        }

        /// <inheritdoc/>
        public async Task<bool> IsFileExistsAsync(string remotePath, CancellationToken token = default){
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return false;
            }

            return await this._ftpClient.FileExistsAsync(remotePath, token);
        }

        /// <inheritdoc/>
        public bool IsDirExists(string remotePath) {
            if (!Connect()) {
                Debug.WriteLine("未打开ftp连接");
                return false;
            }

            // Like IsFileExists, false covers both a failed connection and a missing directory.
            return this._ftpClient.DirectoryExists(remotePath);
        }

        /// <inheritdoc/>
        public async Task<bool> IsDirExistsAsync(string remotePath, CancellationToken token = default) {
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return false;
            }

            return await this._ftpClient.DirectoryExistsAsync(remotePath, token);
        }

        /// <inheritdoc/>
        public bool MakeDir(string remoteDic) {
            // 连接失败
            if (!Connect()) {
                Debug.WriteLine("未打开ftp连接");
                return false;
            }

            // The client's return value is not used, so true means only that a connection existed
            // and CreateDirectory did not throw.
            this._ftpClient.CreateDirectory(remoteDic);
            return true;
        }

        /// <inheritdoc/>
        public async Task<bool> MakeDirAsync(string remoteDic, CancellationToken token = default) {
            // 连接失败
            if (!await ConnectAsync(token)) {
                Debug.WriteLine("未打开ftp连接");
                return false;
            }

            await this._ftpClient.CreateDirectoryAsync(remoteDic, token);
            return true;
        }

        /// <inheritdoc/>
        public void Clean() {
            // Disconnects before disposing, so the session is closed first.
            DisConnect();

            this._ftpClient?.Dispose();
        }

        /// <inheritdoc/>
        public void Dispose() {
            // Standard dispose pattern: release managed resources, then tell the garbage collector
            // that no finalization is needed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        protected virtual void Dispose(bool disposing) {
            // The flag makes repeated Dispose calls release the client only once.
            if (!this._disposed) {
                // The managed client is disposed only when this is reached through Dispose(),
                // where disposing is true.
                if (disposing) {
                    this._ftpClient?.Dispose();
                }

                this._disposed = true;
            }
        }
    }
}
