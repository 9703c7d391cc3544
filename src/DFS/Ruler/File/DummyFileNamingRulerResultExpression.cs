/*
 * Builds a file name from name parts, then extra suffixes, then the main suffix. ToString joins
 * Names with NamingSeparator. With no separator, it then appends the suffix that
 * FileExtensionDescripHandler finds for each entry in PrefixFileExtensions, and finally the main
 * FileExtensionDescrip suffix.
 */
using System;
using System.Collections.Generic;

namespace Garretor.CIM.DFS.Ruler.File;

internal class DummyFileNamingRulerResultExpression<TFileExtension> : FileNamingRulerResultExpression<TFileExtension>, IDummyFileNamingRulerResultExpression<TFileExtension> where TFileExtension : Enum
{
    public List<TFileExtension> PrefixFileExtensions { get; set; }

    /// <summary>
    /// 附加的文件后缀名列表
    /// </summary>
    protected List<string> PrefixFileExtensionDescrips
    {
        get
        {
            // The handler check comes first, so this getter throws even when no prefix extensions
            // are set.
            if (FileExtensionDescripHandler == null)
            {
                throw new NotImplementedException("请务必实现接口 IFileExtensionDescripHandler<TFileExtension>");
            }

            var fileExtensionDescrips = new List<string>();

            // A null or empty list yields no extra suffixes, which leaves only the joined names
            // plus the main suffix.
            if (PrefixFileExtensions == null || PrefixFileExtensions.Count == 0)
            {
                return fileExtensionDescrips;
            }

            PrefixFileExtensions.ForEach(extension =>
            {
                fileExtensionDescrips.Add(FileExtensionDescripHandler.Find(extension).Suffix);
            });

            return fileExtensionDescrips;
        }
    }

    public DummyFileNamingRulerResultExpression(string[] names, TFileExtension fileExtension) : base(names, fileExtension)
    {

    }

    /// <summary>
    /// Example: if NamingSeparator is "_", Names are "A" and "B", the prefix suffixes are ".bak"
    /// and the main suffix is ".txt", the result is "A_B.bak.txt".
    /// </summary>
    public override string ToString()
    {
        var wordList = new List<string>();

        // Name
        wordList.Add(string.Join(NamingSeparator, Names));

        // Prefix
        wordList.AddRange(PrefixFileExtensionDescrips);

        // Main Extension
        wordList.Add(this.FileExtensionDescrip.Suffix);

        // Express
        return string.Join(string.Empty, wordList);
    }
}
