using System;

namespace Garretor.CIM.Entities.WorkLayouts.Attributes;

/// <summary>
/// 定义TransferInfo_Read每一个端口Job Data参数
/// </summary>
[AttributeUsage(validOn: AttributeTargets.Property)]
public class DataColumnAttribute : Attribute
{
    /// <summary>
    /// Job Data栏位名
    /// </summary>
    public string ColName { get; set; } = string.Empty;

    /// <summary>
    /// Job Data栏位在整段Job Data中的顺序号
    /// </summary>
    public int ColIndex { get; set; } = 0;

    /// <summary>
    /// Job Data栏位长度
    /// </summary>
    public int ColLength { get; set; } = 0;
}
