using Garretor.Repositories;

namespace Garretor.CIM {
    /// <summary>
    /// 仓储服务的管理类
    /// </summary>
    internal static class RepositoryManager {
        /// <summary>
        /// 获取或配置服务单个实例
        /// </summary>
        public static IRepository Instance { get; set; }
    }
}
