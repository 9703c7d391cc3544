/*
 * Persisted entity holding a panel ID, unit ID and operator ID, five spare string columns, and the
 * job data serialized to a JSON string.
 */
using Garretor.Entities;

namespace Garretor.CIM.Entities.WorkLayouts;

/// <summary>
/// TransferInfo_Read: ReasonCode = CIM_Transferring
/// </summary>
public class JobDataRemove : Entity
{
    public string PanelID { get; set; }

    public string UnitID { get; set; }

    public string OperatorID { get; set; }

    public string Reserved01 { get; set; }

    public string Reserved02 { get; set; }

    public string Reserved03 { get; set; }

    public string Reserved04 { get; set; }

    public string Reserved05 { get; set; }

    /// <summary>
    /// 序列化的WorkLayout.Job.Data
    /// </summary>
    public string JobDataJsonStr { get; set; }


}
