// Stand-in for the JRO type library (Jet Replication Objects, a COM library of Windows): the
// interface that test.CompactAccessDB casts to. Nothing here implements it; COM activation does
// not exist under Mono, and nothing calls CompactAccessDB.
namespace JRO
{
    public interface JetEngine
    {
        void CompactDatabase(string SourceConnection, string Destconnection);
    }
}
