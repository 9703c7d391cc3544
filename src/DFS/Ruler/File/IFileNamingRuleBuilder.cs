/*
 * File naming builder over an enum of file kinds. Section rules chain in through AddSectionRule,
 * and the builder also exposes the extension description, LocalFilePath, CreateLocalPath and Save.
 */
using System;

namespace Garretor.CIM.DFS.Ruler.File;
public interface IFileNamingRuleBuilder<TFileExtension>: INamingRuleBuilder where TFileExtension : Enum
{
    /// <summary>
    ///     构建档案类型
    /// </summary>
    IFileExtensionDescrip<TFileExtension> FileExtensionDescrip { get; }

    /// <summary>
    ///     档案存放地址
    /// </summary> 
    string LocalFilePath { get; }

    IFileNamingRuleBuilder<TFileExtension> AddSectionRule(IFileNamingRule levelRule);

    string CreateLocalPath();

    void Save();
}
