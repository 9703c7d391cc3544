using Microsoft.Extensions.Hosting;

namespace Garretor.CIM.DFS.Ruler.File;

/// <summary>
/// 本地过期文件自动清理服务
/// </summary>
public interface IDfsLocalFileAutoClearService : IHostedService
{
}
