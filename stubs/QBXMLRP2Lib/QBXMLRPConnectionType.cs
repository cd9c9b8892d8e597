// Stand-in for the accounting host's QBXMLRP2Lib: the kind of connection asked for.
namespace QBXMLRP2Lib
{
    public enum QBXMLRPConnectionType
    {
        unknown = 0,
        localQBD = 1,
        remoteQBD = 2,
        localQBDLaunchUI = 3,
        remoteQBOE = 4
    }
}
