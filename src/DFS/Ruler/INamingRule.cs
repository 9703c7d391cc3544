/*
 * One naming rule whose Naming call returns its name as text.
 */
namespace Garretor.CIM.DFS.Ruler;

public interface INamingRule 
{
    string Naming();
}
