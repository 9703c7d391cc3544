/*
 * Read-only list of the field names that head the content.
 */
using System.Collections.Generic;

namespace Garretor.CIM.DFS.Ruler;
/// <summary>
///     归档头区域
/// </summary>
public interface IHeadArea
{
    IReadOnlyList<string> FieldNames { get; }
}
