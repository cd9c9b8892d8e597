// Stand-in for the accounting host's QBXMLRP2Lib: the newer request processor, same behaviour as RequestProcessor2.
namespace QBXMLRP2Lib
{
    public class RequestProcessor3 : RequestProcessor2
    {
    }
}
