/*
 * Concrete store that binds the shared repository operations to DFSEntity rows.
 */
using System.Linq.Expressions;
using Garretor.Repositories;

namespace Garretor.CIM.DFS.Storage.DatabaseStore;

internal class DFSStore : DatabaseStoreBase<DFSEntity>, IDatabaseStore<DFSEntity>
{
    public DFSStore() : base()
    {

    }
}
