/*
 * Collects directory level rules in order and turns them into a directory expression with one name
 * per level. The builder applies its own case mode on top of each rule's output. AddLevelRule
 * returns the builder so that calls can be chained.
 */
using Garretor.CIM.DFS.Ruler.File;
namespace Garretor.CIM.DFS.Ruler.Directory;

public class DirectoryNamingRuleBuilder: IDirectoryNamingRuleBuilder
{
    public IReadOnlyList<IDirectoryNamingRule> DirectoryNamingRules => _directoryNamingRules.AsReadOnly();
    protected FilePersistOptions Options { get; set; }
    private readonly List<IDirectoryNamingRule> _directoryNamingRules = new();
    /// <summary>
    /// Ignore leaves each level name as the rule produced it.
    /// </summary>
    public FormatMode FormatMode { get; set; } = FormatMode.Ignore;

    public DirectoryNamingRuleBuilder(FilePersistOptions options)
    {
        Options = options;
    }

    public IDirectoryNamingRuleBuilder AddLevelRule(IDirectoryNamingRule levelRule)
    {
        _directoryNamingRules.Add(levelRule);
        return this;
    }
    
    public INamingRulerResultExpression BuildExpression()
    {
        // A fresh expression is built on each call, so rules added later appear in the next
        // result.
        lock (_directoryNamingRules)
        {
            var names = new List<string>();
            foreach (var directoryNamingRule in _directoryNamingRules)
            {
                if (FormatMode == FormatMode.Lowercase)
                {
                    // The builder's case mode is applied last, so it wins over a rule's own mode.
                    // For example, a rule that returns 'Line01' yields 'line01' here.
                    names.Add(directoryNamingRule.Naming().ToLower());
                }
                else if (FormatMode == FormatMode.Capitalize)
                {
                    names.Add(directoryNamingRule.Naming().ToUpper());
                }
                else
                {
                    names.Add(directoryNamingRule.Naming());
                }
            }
            
            return new DirectoryNamingRulerResultExpression(names.ToArray());
        }
    }
}
