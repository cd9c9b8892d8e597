/*
 * Holds one account-to-account transfer as plain string fields and reports itself as Transfer
 * through the PRIVERIOEntity GetEntityType override.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class TransferEntity : PRIVERIOEntity
    {
        #region Public Properties

        public string TxnDate { get; set; }
        public string TransferFromAccount { get; set; }
        /// <summary>
        /// Both balance fields are kept as given and are not worked out from Amount.
        /// </summary>
        public string FromAccountBalance { get; set; }
        public string TransferToAccount { get; set; }
        public string ToAccountBalance { get; set; }
        public string Class { get; set; }
        public string Amount { get; set; }
        public string Memo { get; set; }

        #endregion

        #region Public Methods

        public override EntityType GetEntityType()
        {
            // This fixed tag is how callers recognise a transfer entity.
            return EntityType.Transfer;
        }

        #endregion

        #region Constructors

        public TransferEntity()
        {
        }

        #endregion
    }
}
