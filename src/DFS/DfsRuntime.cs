/*
 * Holds process-wide static settings, the local file auto-clear service and the file persistence
 * options, which only this assembly can assign.
 */
using Garretor.CIM.DFS.Ruler.File;

namespace Garretor.CIM.DFS;

public sealed class DfsRuntime
{
    public static IDfsLocalFileAutoClearService LocalFileAutoClearService { get; internal set; }
    public static FilePersistOptions FilePersistOptions { get; internal set; }
}
