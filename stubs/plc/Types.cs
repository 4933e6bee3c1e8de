// Stand-in of the host's types (stubs/plc): only the members that the plug-in uses.
namespace plc
{
    public enum NotifyType
    {
        NTP_STOCK_CHANGED,
        NTP_STOCK_UPDATED,
        NTP_CALLOUT_STOCK
    }

    public enum MARKET_TYPE
    {
        MARKET_TYPE_GOLD,
        MARKET_TYPE_LME
    }

    public class MarketInfo
    {
        public MARKET_TYPE MarketType { get; set; }
    }

    /// <summary>
    /// 品种：代码、名称、最小价格变动和所属市场
    /// </summary>
    public class CodeInfo
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Fluct { get; set; }
        public MarketInfo UpperMarket { get; set; }
        /// <summary>
        /// 数据文件中的行情快照
        /// </summary>
        internal RealData Quote;
    }

    public class RealData
    {
        public double newprice;
        public double prevClose;
        public double prevSettlementPrice;
    }
}
