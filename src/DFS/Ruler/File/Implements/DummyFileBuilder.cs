/*
 * Builds a file entry that has a name and an extension description but no content; Save passes
 * null lines to the file store. It overrides BuildExpression to create a dummy expression that
 * also carries the prefix extension list. Otherwise it builds the name as the base does, applying
 * the case mode and reusing the first result on later calls.
 */
using System.Text;

namespace Garretor.CIM.DFS.Ruler.File.Implements;

/// <summary>
/// 虚拟文件构造器 - 仅有文件后缀描述，不生成文件
/// </summary>
/// <typeparam name="TFileExtension"></typeparam>
public class DummyFileBuilder<TFileExtension> :FileNamingRuleBuilder<TFileExtension>,IDummyFileNamingRuleBuilder<TFileExtension>
    where TFileExtension:Enum
{
    /// <summary>
    /// Set this before the first BuildExpression call, because the value is copied into the
    /// expression only then.
    /// </summary>
    public List<TFileExtension> PrefixFileExtensions { get; set; }
    public DummyFileBuilder(INamingRulerResultExpression directoryExpression,
        TFileExtension fileExtension,
        string localStoreDirectory, 
        Encoding encoding):base(directoryExpression,fileExtension, localStoreDirectory, encoding)
    {
        
    }

    public override INamingRulerResultExpression BuildExpression()
    {
        if (FileExpression != null) return FileExpression;
        
        lock (FileNamingRules)
        {
            var names = new List<string>();
            foreach (var levelNamingRule in FileNamingRules)
            {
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

            var expression = new DummyFileNamingRulerResultExpression<TFileExtension>(names.ToArray(), FileExtension)
            {
                PrefixFileExtensions = PrefixFileExtensions
            };
            // The description is read before FileExpression is stored. If reading it throws, no
            // expression is cached and the next call builds it again.
            FileExtensionDescrip = ((IFileNamingRulerResultExpression<TFileExtension>)expression).FileExtensionDescrip;
            FileExpression = expression;
            return FileExpression;
        }
    }
    

    public override void Save()
    {
        if (string.IsNullOrEmpty(LocalFilePath))
            CreateLocalPath();
        
        DfsFileStore.Save(LocalFilePath, null, Encoding);
    }
}
