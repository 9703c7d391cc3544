using System.Text;
using Newtonsoft.Json;

namespace Garretor.CIM.DFS.Ruler.File;

public class FilePersistOptions
{
    /// <summary>
    /// 定时器 - 间隔（小时）
    /// </summary>
    public int DeleteLocalFileTimerInterval { get; set; } = 24;
    /// <summary>
    /// 本地持久化目录
    /// </summary>
    public string LocalStoreDirectory { get; set; }
    /// <summary>
    /// 本地持久化有效期（单位：天）
    /// </summary>
    public int LocalDurationDays { get; set; }
    /// <summary>
    /// 文件保存编码 - 默认 <see cref="Encoding.UTF8"/>
    /// </summary>
    [JsonIgnore]
    public Encoding Encoding
    {
        get;
        private set;
    } = Encoding.UTF8;

    /// <summary>
    /// 编码格式 可参照：<see cref="Encoding.GetEncoding(string)"/>
    /// </summary>
    public string EncodingName
    {
        get => _encodingName;
        // An unknown encoding name falls back to UTF-8 instead of throwing, and the stored name is
        // reset to match.
        set
        {
            _encodingName = value;
            try
            {
                Encoding = Encoding.GetEncoding(_encodingName) ;
            }
            catch
            {
                // The upper-cased header name keeps the stored name in the same form as the
                // default.
                _encodingName = Encoding.UTF8.HeaderName.ToUpper();
                Encoding = Encoding.UTF8;
            }
        }
    }

    /// <summary>
    /// The backing field starts as the UTF-8 name, matching the default Encoding.
    /// </summary>
    private string _encodingName = Encoding.UTF8.HeaderName.ToUpper();
}
