using Garretor.CIM.Extensions;
using System;
using System.Collections.Generic;

namespace Garretor.CIM.DFS.Ruler.File;
/// <summary>
/// 虚拟档案命名规则
/// </summary>
public interface IDummyFileNamingRuleBuilder<TFileExtension> : IFileNamingRuleBuilder<TFileExtension> where TFileExtension : Enum
{
    /// <summary>
    ///  获取需要额外创建的附加文件列表
    /// </summary>
    List<TFileExtension> PrefixFileExtensions { get; }
}
