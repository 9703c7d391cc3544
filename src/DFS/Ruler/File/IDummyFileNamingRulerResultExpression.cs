using Garretor.CIM.Extensions;
using System;
using System.Collections.Generic;

namespace Garretor.CIM.DFS.Ruler.File;

/// <summary>
/// 虚拟档案表达式
/// </summary>
public interface IDummyFileNamingRulerResultExpression<TFileExtension> : IFileNamingRulerResultExpression<TFileExtension> where TFileExtension : Enum
{
    /// <summary>
    /// 获取需要额外创建附加文件的前缀PN
    /// </summary>
    List<TFileExtension> PrefixFileExtensions { get; }
}
