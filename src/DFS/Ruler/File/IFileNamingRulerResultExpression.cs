using System;

namespace Garretor.CIM.DFS.Ruler.File;
/// <summary>
///  档案命名规则表达式
/// </summary>
public interface IFileNamingRulerResultExpression<TFileExtension> : INamingRulerResultExpression where TFileExtension : Enum
{
    /// <summary>
    /// 档案名称描述项
    /// </summary>
    IFileExtensionDescrip<TFileExtension> FileExtensionDescrip { get; }
}
