/*
 * Serializable context for one request, pairing source row numbers with a message identifier and
 * carrying an entity subtype and validation message.
 */
using System;
using Dalteren.PRIVERIO;

namespace ImportService.PRIVERIO
{
    [Serializable]
    public class RequestContext
    {
        /// <summary>
        /// Only the row numbers and message id are set here; EntitySubType keeps its default and
        /// ValidationMessage stays null until assigned.
        /// </summary>
        public RequestContext(string[] rowNumbers, string messageId)
        {
            RowNumbers = rowNumbers;
            MessageId = messageId;
        }

        public string[] RowNumbers { get; set; }
        public EntitySubType EntitySubType { get; set; }
        public string MessageId { get; set; }
        public string ValidationMessage { get; set; }
    }
}
