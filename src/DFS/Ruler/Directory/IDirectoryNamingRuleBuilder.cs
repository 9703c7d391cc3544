/*
 * Builds a directory naming expression from level rules; AddLevelRule returns the builder for
 * chaining.
 */
using System.Collections.Generic;

namespace Garretor.CIM.DFS.Ruler.Directory;

public interface IDirectoryNamingRuleBuilder : INamingRuleBuilder
{
    IReadOnlyList<IDirectoryNamingRule> DirectoryNamingRules { get; }

    IDirectoryNamingRuleBuilder AddLevelRule(IDirectoryNamingRule levelRule);
}
