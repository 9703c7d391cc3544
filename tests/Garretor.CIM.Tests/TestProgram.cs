using System.Reflection;
using Garretor.CIM.DFS.Ruler.File;

// 测试共用静态单例（仓储、消息中心、语言、入口程序集），不并行运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garretor.CIM.Tests;

/// <summary>
/// 扮演调用本库的程序：文件类型枚举及其后缀描述器
/// </summary>
public enum TestFileType
{
    Data,
    Image,
    Dummy,
    Mark
}

public class TestFileTypeHandler : IFileExtensionDescripHandler<TestFileType>
{
    public IFileExtensionDescrip<TestFileType> Find(TestFileType fileExtension) =>
        new FileExtensionDescrip<TestFileType>(fileExtension, fileExtension switch
        {
            TestFileType.Data => ".csv",
            TestFileType.Image => ".png",
            TestFileType.Dummy => ".dmy",
            _ => "_OK"
        });
}

public static class TestProgram
{
    /// <summary>
    /// 让 AssemblyUtils 在本测试程序集中寻找描述器
    /// </summary>
    public static void PlayEntryAssembly() => Assembly.SetEntryAssembly(typeof(TestProgram).Assembly);

    public static string NewTempDirectory()
    {
        var dir = Path.Combine(Path.GetTempPath(), "garretor-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// 等待条件成立（定时器驱动的作业），最多 5 秒
    /// </summary>
    public static bool WaitUntil(Func<bool> condition)
    {
        var deadline = DateTime.Now.AddSeconds(5);
        while (!condition())
        {
            if (DateTime.Now > deadline) return false;
            Thread.Sleep(10);
        }
        return true;
    }
}
