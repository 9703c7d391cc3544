/*
 * Result codes for job-data callbacks; Fail is zero, hence default.
 */
namespace Garretor.CIM.Entities.Enums
{
    public enum FuncReturnType : ushort
    {
        Fail,
        OK,
        NG
    }
}
