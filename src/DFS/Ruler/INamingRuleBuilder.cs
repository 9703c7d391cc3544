/*
 * Builds a naming result expression whose Names array holds the produced names.
 */
namespace Garretor.CIM.DFS.Ruler;

public interface INamingRuleBuilder
{
    INamingRulerResultExpression BuildExpression();
}
