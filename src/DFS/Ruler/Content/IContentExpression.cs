/*
 * One HeadArea of field names plus an array of DataAreas holding field values.
 */
using Garretor.CIM.DFS.Ruler;

namespace Garretor.CIM.DFS.Ruler.Content;
public interface IContentExpression 
{
    IHeadArea HeadArea { get; }

    IDataArea[] DataAreas { get; }
}
