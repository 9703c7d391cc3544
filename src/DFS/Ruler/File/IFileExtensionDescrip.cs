using System;

namespace Garretor.CIM.DFS.Ruler.File;

/// <summary>
/// 档案名称描述项
/// </summary>
public interface IFileExtensionDescrip<TFileExtension> where TFileExtension : Enum
{
    /// <summary>
    /// 档案类型
    /// </summary>
    TFileExtension FileExtension { get; }

    /// <summary>
    /// 档案后缀
    /// </summary>
    string Suffix { get; }
}
