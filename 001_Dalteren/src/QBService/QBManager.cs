/*
 * Declares two delegates with identical signatures that take a message id and an XmlDocument and
 * return a string.
 */
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Xml;
using Dalteren.Common;
using DalteRen.Qif;
using DeleteService.PRIVERIO;

namespace QBService
{
    public delegate string QBManager(string messageId, XmlDocument xmlDoc);
    /// <summary>
    /// This is a separate delegate type from QBManager, so an instance of one cannot be assigned to
    /// the other, though one method can be bound to both.
    /// </summary>
    public delegate string QBDeleteManager(string messageId, XmlDocument xmlDoc);
}
