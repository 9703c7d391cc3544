/*
 * Produces an IContentExpression holding a head area and data areas.
 */
using Garretor.CIM.DFS.Ruler.Content;

namespace Garretor.CIM.DFS.Ruler;
public interface IContentRule 
{
    IContentExpression Build();
}
