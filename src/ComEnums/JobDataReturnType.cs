/*
 * Two-valued ushort result code: success moves on normally, failure forces a stop.
 */
namespace Garretor.CIM.ComEnums
{
    public enum JobDataReturnType : ushort
    {
        OK = 1,  // 処理成功。通常の状態遷移を行なう
        NG = 2,  // 処理失敗。強制停止状態に遷移。（自動復帰可）
    }
}
