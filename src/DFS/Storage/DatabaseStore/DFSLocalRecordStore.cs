

/*
 * Database store for DFSLocalRecordEntity that adds nothing to its base.
 */
namespace Garretor.CIM.DFS.Storage.DatabaseStore
{
    internal class DFSLocalRecordStore : DatabaseStoreBase<DFSLocalRecordEntity>, IDatabaseStore<DFSLocalRecordEntity>
    {
    }
}
