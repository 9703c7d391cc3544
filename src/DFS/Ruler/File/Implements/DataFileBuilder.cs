/*
 * Builds a text data file. The lines come either as ready strings or as content expressions turned
 * into text in the constructor. Save writes them to the local path worked out from the naming
 * rules.
 */
using System.Text;
using Garretor.CIM.DFS.Ruler.Content;
namespace Garretor.CIM.DFS.Ruler.File.Implements;

/// <summary>
/// 文件名称标准建造者
/// </summary>
public class DataFileBuilder<TFileExtension> : FileNamingRuleBuilder<TFileExtension>
    where TFileExtension : Enum
{
    private readonly List<string> _lineWords = new List<string>();
    public DataFileBuilder(INamingRulerResultExpression directoryExpression,
        TFileExtension fileExtension,
        List<string> contents, 
        string localStoreDirectory, 
        Encoding encoding) : base(directoryExpression, fileExtension, localStoreDirectory, encoding)
    {
        _lineWords.AddRange(contents);
    }
    public DataFileBuilder(INamingRulerResultExpression directoryExpression,
        TFileExtension fileExtension,
        List<IContentExpression> contentExpressions, 
        string localStoreDirectory, 
        Encoding encoding):base(directoryExpression,fileExtension, localStoreDirectory, encoding)
    {
        // Each expression is turned into text at this point, so an expression with a header and
        // two data rows adds one string holding three lines.
        contentExpressions.ForEach(contentExpression => 
        {
            _lineWords.Add(contentExpression.ToString());
        });
    }

    /// <inheritdoc />
    /// <exception cref="BusinessException"></exception>
    public override void Save()
    {
        // The path is built and cached on first use, so section rules must be added before the
        // first Save; rules added later do not change it.
        if (string.IsNullOrEmpty(LocalFilePath))
            CreateLocalPath();
        
        DfsFileStore.Save(LocalFilePath, _lineWords, Encoding);
    }
}
