/*
 * Three-way ushort result code; Fail is zero, so it is the enum default.
 */
namespace Garretor.CIM.Entities.WorkLayouts.Enums
{
    public enum FuncReturnType : ushort
    {
        Fail = 0,  // 処理失敗。ユーザーに警報を出して処理失敗。状態遷移は避け（自動復帰可）
        OK = 1,  // 処理成功。通常の状態遷移を行なう
        NG = 2   // 処理失敗。システムに警報を上げて、強制停止する。（自動復帰可）
    }
}
