/*
 * Read-only list of the field values held by one data area.
 */
using System.Collections.Generic;

namespace Garretor.CIM.DFS.Ruler;
/// <summary>
///     归档时引用服务工站字段的内容
/// </summary>
public interface IDataArea
{
    IReadOnlyList<string> FieldValues { get; }
}
