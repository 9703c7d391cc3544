using Garretor.Entities;

namespace Garretor.CIM.Entities.WorkLayouts;
/// <summary>
/// Base job contract; implementers only need to carry a JobID in the documented format.
/// </summary>
public interface IJobDataBase
{
    /// <summary>
    /// Job工单总ID
    /// <para><see cref="IJobDataBase"/>ID以 W {yyyyMMdd}Z {序号}的格式</para>
    /// <para>示例：W202304100201=202304/10日的第201份工单</para>
    /// </summary>
    string JobID { get; set; }
}
