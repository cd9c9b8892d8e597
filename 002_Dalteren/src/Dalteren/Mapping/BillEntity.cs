using System;

namespace Dalteren.Mapping
{
    //账单实体
    [Serializable]
    public class BillEntity : PurchaseLineEntity,ICloneable
    {
        /// <summary>
        /// Every bill starts with its own non-null CustomFields object, so callers can set custom
        /// field values without a null check; a cloned bill does not get a fresh one.
        /// </summary>
        public BillEntity()
        {
            // Assigned after the base constructor has run, so this instance replaces anything the
            // base class put in CustomFields.
            CustomFields = new CustomFieldsEntity();
        }
        /// <summary>
        /// 供应商
        /// </summary>
        public string Vendor { get; set; }

        /// <summary>
        /// 供应商账号
        /// </summary>
        public string VendorAccountNumber { get; set; }
        /// <summary>
        /// 纳税证号
        /// </summary>
        public string VendorTaxId { get; set; }
        /// <summary>
        /// 地址行1
        /// </summary>
        public string VendorAddressLine1 { get; set; }
        /// <summary>
        /// 地址行2
        /// </summary>
        public string VendorAddressLine2 { get; set; }
        /// <summary>
        /// 地址行3
        /// </summary>
        public string VendorAddressLine3 { get; set; }
        /// <summary>
        /// 地址行4
        /// </summary>
        public string VendorAddressLine4 { get; set; }
        /// <summary>
        /// 地址行5
        /// </summary>
        public string VendorAddressLine5 { get; set; }
        /// <summary>
        /// 供应商地址城市
        /// </summary>
        public string VendorAddressCity { get; set; }
        /// <summary>
        /// 供应商地址州/省
        /// </summary>
        public string VendorAddressState { get; set; }
        /// <summary>
        /// 供应商地址国家
        /// </summary>
        public string VendorAddressCountry { get; set; }
        /// <summary>
        /// 供应商地址邮政编码
        /// </summary>
        public string VendorAddressPostalCode { get; set; }

        /// <summary>
        /// 应付账款科目
        /// </summary>
        public string APAccount { get; set; }
        /// <summary>
        /// 交易日期
        /// </summary>
        public string TxnDate { get; set; }
        /// <summary>
        /// 到期日期
        /// </summary>
        public string DueDate { get; set; }
        /// <summary>
        /// 付款条件
        /// </summary>
        public string Terms { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// 是否已付款
        /// </summary>
        public string IsPaid { get; set; }
        /// <summary>
        /// 未结余额
        /// </summary>
        public string OpenAmount { get; set; }
        /// <summary>
        /// 当前余额
        /// </summary>
        public string CurrentBalance { get; set; }
        /// <summary>
        /// 货币
        /// </summary>
        public string Currency { get; set; }
        /// <summary>
        /// 汇率
        /// </summary>
        public string ExchangeRate { get; set; }
        /// <summary>
        /// 本国货币金额
        /// </summary>
        public string AmountInHomeCurrency { get; set; }
        /// <summary>
        /// 采购订单编号
        /// </summary>
        public string PurchaseOrder { get; set; }
        /// <summary>
        /// 关联单据付款编号
        /// </summary>
        public string LinkedTxnBillPaymentNo { get; set; }

        /// <summary>
        /// 是否具有关联交易
        /// </summary>
        public bool HasLinkedTxns { get; set; }

        /// <summary>
        /// 电子邮件
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: strings are immutable so they behave as
            // independent values, but CustomFields and any reference-type members inherited from
            // PurchaseLineEntity stay shared, so editing the clone's custom fields also changes
            // the source bill.
            return MemberwiseClone();
        }

        /// <summary>
        /// 获取实体类型
        /// </summary>
        /// <returns></returns>
        public override PRIVERIO.EntityType GetEntityType()
        {
            // Reports Bill so code that dispatches on PRIVERIO.EntityType treats this record as a
            // vendor bill and not as another purchase-side transaction that shares the
            // PurchaseLineEntity base.
            return PRIVERIO.EntityType.Bill;
        }
    }
}
