/*
 * Database store for DFSServerRecordEntity that adds nothing to its base.
 */
namespace Garretor.CIM.DFS.Storage.DatabaseStore
{
    internal class DFSServerRecordStore : DatabaseStoreBase<DFSServerRecordEntity>, IDatabaseStore<DFSServerRecordEntity>
    {
    }
}
