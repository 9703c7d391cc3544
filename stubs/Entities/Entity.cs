// Stand-in for the maker's Garretor.Entities package: the base class of every stored entity.
namespace Garretor.Entities;

/// <summary>
/// 实体基类：主键 Id 与创建时间
/// </summary>
public abstract class Entity
{
    public long Id { get; set; }

    public DateTime CreationTime { get; set; }

    protected Entity()
    {
    }

    protected Entity(long id)
    {
        Id = id;
    }
}
