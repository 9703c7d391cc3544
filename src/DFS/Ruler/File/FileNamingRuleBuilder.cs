using System.Text;
using Garretor.CIM.DFS.Storage.DatabaseStore;
using Garretor.CIM.DFS.Storage.LocalStore;

namespace Garretor.CIM.DFS.Ruler.File;

/// <summary>
/// 文件命名规则建造者
/// </summary>
/// <typeparam name="TFileExtension"></typeparam>
public abstract class FileNamingRuleBuilder<TFileExtension> : IFileNamingRuleBuilder<TFileExtension>
    where TFileExtension : Enum
{
    private readonly TFileExtension _fileExtension;
    private readonly string _localStoreDirectory;
    private readonly Encoding _encoding;
    private readonly DFSStore _dfsDatabaseStore;
    private readonly DfsFileStore _dfsFileStore;
    private readonly INamingRulerResultExpression _directoryExpression;
    private readonly List<IFileNamingRule> _fileNamingRules = new();
    private INamingRulerResultExpression _fileExpression;

    public FormatMode FormatMode { get; set; } = FormatMode.Ignore;


    protected TFileExtension FileExtension => _fileExtension;
    /// <summary>
    /// 文件后缀描述器
    /// </summary>
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    public IFileExtensionDescrip<TFileExtension> FileExtensionDescrip { get; protected set; }
    protected Encoding Encoding => _encoding;
    
    public IReadOnlyList<IFileNamingRule> FileNamingRules { get; }
    // ReSharper disable once UnusedAutoPropertyAccessor.Global
    internal DFSStore DfsDatabaseStore => _dfsDatabaseStore;
    internal DfsFileStore DfsFileStore => _dfsFileStore;
    protected INamingRulerResultExpression DirectoryExpression => _directoryExpression;
    protected INamingRulerResultExpression FileExpression
    {
        get => _fileExpression;
        set => _fileExpression = value;
    }

    /// <summary>
    /// 本地文件存储路径
    /// </summary>
    public string LocalFilePath { get;protected set; }

    /// <summary>
    /// The encoding may be null, as ImageFileBuilder passes it, so it is only read by builders that
    /// write text.
    /// </summary>
    protected FileNamingRuleBuilder(INamingRulerResultExpression directoryExpression,
        TFileExtension fileExtension,
        string localStoreDirectory,
        Encoding encoding)
    {
        _directoryExpression = directoryExpression;
        _fileExtension = fileExtension;
        _localStoreDirectory = localStoreDirectory;
        _encoding = encoding;
        _dfsFileStore = new DfsFileStore();
        _dfsDatabaseStore = new DFSStore();
        FileNamingRules = _fileNamingRules.AsReadOnly();
    }
    public  IFileNamingRuleBuilder<TFileExtension> AddSectionRule(IFileNamingRule levelRule)
    {
        _fileNamingRules.Add(levelRule);
        return this;
    }

    public virtual INamingRulerResultExpression BuildExpression()
    {
        // The expression is built once and cached; rules added after the first build do not change
        // the file name.
        if (_fileExpression != null) return _fileExpression;
        
        // The lock is taken on the read-only wrapper returned by FileNamingRules, which is the
        // same object for every call.
        lock (FileNamingRules)
        {
            var names = new List<string>();
            foreach (var levelNamingRule in FileNamingRules)
            {
                // The builder's FormatMode is applied on top of any case a rule has already
                // applied to its own section.
                if (FormatMode == FormatMode.Lowercase)
                {
                    names.Add(levelNamingRule.Naming().ToLower());
                }
                else if (FormatMode == FormatMode.Capitalize)
                {
                    names.Add(levelNamingRule.Naming().ToUpper());
                }
                else
                {
                    names.Add(levelNamingRule.Naming());
                }
            }

            // Sections are joined later by the expression, for example sections "A" and "B" become
            // "A_B" plus the suffix.
            _fileExpression = new FileNamingRulerResultExpression<TFileExtension>(names.ToArray(), _fileExtension);
            // FileExtensionDescrip stays null if the expression does not implement the generic
            // file expression interface.
            FileExtensionDescrip = (_fileExpression as IFileNamingRulerResultExpression<TFileExtension>)?.FileExtensionDescrip;
            return _fileExpression;
        }
    }

    /// <summary>
    /// 按照建造者规则生成本地保存文件名称
    /// </summary>
    /// <returns></returns>
    public string CreateLocalPath()
    {
        // The path is computed once; later changes to the rules or the expression do not alter a
        // path that is already set.
        if (!string.IsNullOrEmpty(LocalFilePath)) return LocalFilePath;

        if (FileExpression == null)
            BuildExpression();

        // The result is the store directory, then the directory expression (which ends in a
        // separator), then the file name with its suffix. With no levels the expression is the
        // separator alone, which is trimmed so that it does not make the path rooted.
        LocalFilePath = Path.Combine(_localStoreDirectory,
            DirectoryExpression.ToString().TrimStart(Path.DirectorySeparatorChar),
            FileExpression.ToString());

        return LocalFilePath;
    }

    /// <summary>
    /// The base Save writes nothing; subclasses decide whether content is written, copied or left
    /// empty.
    /// </summary>
    public virtual void Save()
    {
        
    }
}
