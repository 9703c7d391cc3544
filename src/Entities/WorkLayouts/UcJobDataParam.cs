using System;

namespace Garretor.CIM.Entities.WorkLayouts;

/// <summary>
/// Describes one editable job data field: its type, property and column names, value, length,
/// display mode and enabled flag.
/// </summary>
public class UcJobDataParam
{
    public Type pType { get; set; }
    public string pName { get; set; }
    public string colName { get; set; }
    public object pValue { get; set; }
    public int pLength { get; set; }

    /// <summary>
    /// true: read-write mode, false: readonly mode
    /// </summary>
    public bool pShowMode { get; set; }

    /// <summary>
    /// true: enabled, false: disabled
    /// </summary>
    public bool pEnabled { get; set; } = false;
}
