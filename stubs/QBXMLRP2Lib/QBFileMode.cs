// Stand-in for the accounting host's QBXMLRP2Lib: how a company file is opened.
namespace QBXMLRP2Lib
{
    public enum QBFileMode
    {
        qbFileOpenSingleUser = 0,
        qbFileOpenMultiUser = 1,
        qbFileOpenDoNotCare = 2
    }
}
