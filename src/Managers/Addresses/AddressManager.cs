/*
 * Loads and saves a JSON file that holds an address package whose runtime type is given to the
 * constructor. Load first writes a default instance if the file is missing, then reads the file,
 * takes the CimAddresses node of the CimAddressRoot wrapper and turns that node into the
 * configured type. Save copies any existing file to a timestamped backup in a CimAddressBak folder
 * beside it, then overwrites it with the current package wrapped in a CimAddressRoot. The async
 * methods run the synchronous ones on the thread pool.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Garretor.Utilitys;
using Garretor.Logging;

namespace Garretor.CIM.Managers.Addresses
{
    /// <summary>
    /// 地址管理器
    /// </summary>
    public class AddressManager
    {
        /// <summary>
        /// Json序列化配置
        /// </summary>
        private readonly JsonSerializerOptions _options;

        /// <summary>
        /// CIM地址包类型
        /// </summary>
        private readonly Type _cimAddressesType;

        /// <summary>
        /// 本地存储文件路径
        /// </summary>
        public string LocalPath { get; private set; }

        /// <summary>
        /// CIM地址包
        /// </summary>
        public object CimAddresses { get; private set; }

        /// <summary>
        /// 通讯地址偏移量明细表
        /// </summary>
        public object AddressOffset { get; private set; }

        /// <summary>
        /// 地址管理器
        /// </summary>
        /// <param name="localPath"></param>
        /// <param name="options"></param>
        /// <param name="cimAddressesType"></param>
        public AddressManager(string localPath, JsonSerializerOptions options, Type cimAddressesType)
        {
            // LocalPath is both the read source and the write target, and its folder also decides
            // where the backups go.
            LocalPath = localPath;
            _options = options;
            _cimAddressesType = cimAddressesType;
        }

        /// <summary>
        /// 加载地址
        /// </summary>
        public object Load()
        {
            #region
            if (!System.IO.File.Exists(LocalPath))
            {
                // Activator.CreateInstance needs a parameterless constructor on the configured
                // type and throws without one. Save then writes this default with no backup,
                // because the file doesn't exist yet, and the normal read below runs on that new
                // file.
                CimAddresses = Activator.CreateInstance(_cimAddressesType);
                Save();
            }
            #endregion
            var json = System.IO.File.ReadAllText(LocalPath, System.Text.Encoding.UTF8);
            // The wrapper's property is typed object, so the node comes back untyped and has to be
            // re-serialized before it can be read as the configured type.
            var jsonObj = json.FromJson<CimAddressRoot>(_options).CimAddresses;
            json = jsonObj.ToJson();    //取指定节点，然后转为Json，转换枚举为Int
            // The result replaces CimAddresses, so the in-memory package always matches the file
            // after a successful Load.
            CimAddresses = JsonSerializer.Deserialize(json, _cimAddressesType, _options);
            return CimAddresses;
        }

        /// <summary>
        /// 加载地址
        /// </summary>
        public async Task<object> LoadAsync()
        {
            // Exceptions thrown by Load surface when this task is awaited.
            return await Task.Run(() => Load()).ConfigureAwait(false);
        }

        /// <summary>
        /// 保存地址
        /// </summary>
        public void Save()
        {
            if (System.IO.File.Exists(LocalPath))
            {
                // The backup folder sits next to the address file and is created on first use.
                var backupPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(LocalPath), "CimAddressBak");
                if (!System.IO.Directory.Exists(backupPath))
                {
                    System.IO.Directory.CreateDirectory(backupPath);
                }
                // The millisecond stamp keeps each backup. The overwrite flag at the copy only
                // matters if two saves land in the same millisecond.
                var backupFileName = System.IO.Path.GetFileNameWithoutExtension(LocalPath) + "-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".json";
                backupPath = System.IO.Path.Combine(backupPath, backupFileName);
                System.IO.File.Copy(LocalPath, backupPath, true);
            }
            // Wrapping the package under a CimAddresses node gives the shape that Load reads back.
            var root = new CimAddressRoot(CimAddresses);
            var json = root.ToJson(_options);
            System.IO.File.WriteAllText(LocalPath, json, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// 保存地址
        /// </summary>
        public async Task SaveAsync()
        {
            await Task.Run(() => Save()).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Json文件CIM地址根节点
    /// </summary>
    public class CimAddressRoot
    {
        /// <summary>
        /// CIM地址包
        /// </summary>
        public object CimAddresses { get; set; }

        /// <summary>
        /// 初始化地址根节点
        /// </summary>
        /// <param name="cimAddresses"></param>
        public CimAddressRoot(object cimAddresses)
        {
            CimAddresses = cimAddresses;
        }
    }
}
