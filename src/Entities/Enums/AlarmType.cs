/*
 * Alarm kinds as ushort codes, numbered upward from one.
 */
namespace Garretor.CIM.Entities.Enums
{
    public enum AlarmType : ushort
    {
        BCOffLine = 1,
        CimMessageWarnning,
        MaterialEmpty,
        WorkLayoutDataOnly,
    }
}
