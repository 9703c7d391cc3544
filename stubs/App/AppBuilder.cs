// Stand-in for the maker's Garretor.App package: the host application that the library's
// Use... extensions plug into. It only writes each start-up step to the console.
namespace Garretor.App;

/// <summary>
/// 应用构建器
/// </summary>
public interface IAppBuilder
{
}

/// <summary>
/// 启动步骤通知
/// </summary>
public interface INoticeStepMessage
{
    void BeginStep(string stepName);

    void EndStep(string stepName);
}

/// <summary>
/// 代替宿主程序的应用构建器
/// </summary>
public class AppBuilder : IAppBuilder, INoticeStepMessage
{
    public void BeginStep(string stepName)
    {
        Console.WriteLine($"BeginStep: {stepName}");
    }

    public void EndStep(string stepName)
    {
        Console.WriteLine($"EndStep: {stepName}");
    }
}
