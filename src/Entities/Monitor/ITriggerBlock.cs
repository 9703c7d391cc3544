using Garretor.Entities;

namespace Garretor.CIM.Entities.Monitor;

/// <summary>
/// 触发区
/// </summary>
public interface ITriggerBlock
{
    /// <summary>
    /// 触发区的地址
    /// </summary>
    ushort trigger { get; set; }

}
