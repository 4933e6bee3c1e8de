/*
 * Holds one row's values and has no logic of its own: every member is a settable auto-property,
 * with UserID the only number, while dates, prices and counts are kept as text, and there are
 * three ImageSource slots; nothing here checks or converts a value, so the code that fills a row
 * decides its formats.
 */
using System.Windows.Media;

namespace BullishBearish
{
    /// <summary>
    /// 看涨看跌、预测追踪和赢家榜三个表格共用的一行数据
    /// </summary>
    public class BullishBearishInfoMation
    {
        public int UserID { get; set; }
        public string Date { get; set; }
        public string Price { get; set; }
        public string SureHistory { get; set; }
        public string User { get; set; }
        public string Result { get; set; }
        public string UserName { get; set; }
        public string IsFriend { get; set; }
        public string IsFriendName { get; set; }
        public string Statues { get; set; }
        public string Code { get; set; }
        public string CodeName { get; set; }
        public string ClosePrice { get; set; }
        public string Ordernum { get; set; }
        public string Num { get; set; }
        public string Totalcount { get; set; }
        public ImageSource ImageSour { get; set; }
        public ImageSource ImageSour1 { get; set; }
        public ImageSource ImageSour2 { get; set; }
    }
}
