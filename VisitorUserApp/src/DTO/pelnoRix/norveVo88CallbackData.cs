using VisitorUserApp.Enum;

namespace VisitorUserApp.DTO.pelnoRix
{
    /// <summary>
    /// Outcome of a gateway payment or requery as the Android head publishes it; a requery arrives
    /// as Error with Result set.
    /// </summary>
    public class norveVo88CallbackData
    {
        public NorveVo88PaymentCallbackAction Action { get; set; }
        public string TransId { get; set; }
        public string RefNo { get; set; }
        public string Amount { get; set; }
        public string Remark { get; set; }
        public string ErrDesc { get; set; }
        public string Result { get; set; }
    }
}
