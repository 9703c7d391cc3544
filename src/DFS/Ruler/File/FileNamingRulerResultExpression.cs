/*
 * Holds the file name parts and the file extension value, and renders the file name as the parts
 * joined by underscores followed by the suffix. The suffix comes from an extension description
 * handler that the constructor finds and creates by reflection. If no handler is found, reading
 * FileExtensionDescrip or calling ToString throws NotImplementedException.
 */
using Garretor.CIM.DFS.Ruler.File.Implements;
using Garretor.CIM.DFS.Reflection;

namespace Garretor.CIM.DFS.Ruler.File;

/// <summary>
/// 文件命名解析表达式（文件输出类型：<see cref="DataFileBuilder{TFileExtension}"/>）
/// </summary>
/// <typeparam name="TFileExtension"></typeparam>
internal class FileNamingRulerResultExpression<TFileExtension> : IFileNamingRulerResultExpression<TFileExtension>
    where TFileExtension:Enum
{
    private readonly string[] _names;
    private readonly TFileExtension _fileExtension;
    private readonly IFileExtensionDescripHandler<TFileExtension> _fileExtensionDescripHandler;
    public const string NamingSeparator = "_";

    protected IFileExtensionDescripHandler<TFileExtension> FileExtensionDescripHandler => _fileExtensionDescripHandler;

    /// <summary>
    /// 文件命名
    /// </summary>
    public string[] Names => _names;
    /// <summary>
    /// 文件后缀描述信息
    /// </summary>
    public IFileExtensionDescrip<TFileExtension> FileExtensionDescrip
    {
        get
        {
            if (_fileExtensionDescripHandler == null)
            {
                throw new NotImplementedException("请务必实现接口 IFileExtensionDescripHandler<TFileExtension>");
            }
            return _fileExtensionDescripHandler.Find(_fileExtension);
        }
    }

    public FileNamingRulerResultExpression(string[] names,TFileExtension fileExtension)
    {
        _names = names;
        _fileExtension = fileExtension;
        // CreateInstanceImplementingOf searches the entry assembly for a concrete class that
        // implements this handler interface. When no class matches, the result is null rather than
        // an exception.
        _fileExtensionDescripHandler = AssemblyUtils.CreateInstanceImplementingOf(typeof(IFileExtensionDescripHandler<TFileExtension>)) as IFileExtensionDescripHandler<TFileExtension>;
    }

    public override string ToString()
    {
        // For example, names ['LOT1','S01'] with a suffix of '.csv' give 'LOT1_S01.csv'.
        return string.Join(string.Empty, string.Join(NamingSeparator, Names), FileExtensionDescrip.Suffix);
    }
}
