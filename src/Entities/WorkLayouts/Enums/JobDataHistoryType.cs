namespace Garretor.CIM.Entities.WorkLayouts.Enums;

/// <summary>
///     工单历史记录 的类型
///     通过自动传递画面进行 的工单内容是
///     工单配方是PLC->CIM->服务器->CIM
///     发送out配方时是CIM->PLC
///     画面->CIM->服务器
///     通过配方编辑画面 的工单内容是
///     工单配方是PLC->工位->CIM->服务器->CIM
///     发送配方时是CIM->工位->PLC
///     画面->CIM->服务器
///     发送后工位->PLC
///     通过控制台 的工单内容是
///     工单配方是PLC->CIM->服务器->CIM
///     发送配方时是CIM->PLC->接受配方
///     (CIM->PLC出来的请求回复报文不做处理直接发送到PLC     PLC数据交互执行完成后将数据发送到CIM进行分类并记录到服务器数据库
/// </summary>
public enum JobDataHistoryType : ushort
{
    /// <summary>
    /// 接受
    /// </summary>
    Receive = 1,

    /// <summary>
    /// 发送
    /// </summary>
    Send = 2
}
