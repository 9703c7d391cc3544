// Stand-in for FreeSql.DataAnnotations.TableAttribute: FreeSql is not served here.
// 仅记录表名，供内存仓储之外的真实 ORM 使用。
namespace FreeSql.DataAnnotations;

[AttributeUsage(AttributeTargets.Class)]
public class TableAttribute : Attribute
{
    /// <summary>
    /// 数据表名
    /// </summary>
    public string Name { get; set; }
}
