/*
 * Lazily creates one BullishBearishInfo control and reuses it for every host request, passing
 * callout and specific notifications to it alongside ShowPluginWindow.
 */
using System.Windows;

namespace BullishBearish
{
    public class Plugin : plc.BasePlugin
    {
        /// <summary>
        /// Created on first use by any entry point and never replaced, so all calls share one
        /// control.
        /// </summary>
        protected BullishBearishInfo singleInstance;

        public Plugin()
        {
            singleInstance = null;
        }

        override public plc.PluginUC GetPluginUserControl()
        {
            if (singleInstance == null)
            {
                singleInstance = new BullishBearishInfo();
            }
            return singleInstance;
        }


        /// <summary>
        /// Stock-changed and stock-updated notifications only ensure the control exists; other
        /// typeVal values are ignored.
        /// </summary>
        override public void Notify(int typeVal, object[] paramArray)
        {
            if (typeVal == (int)plc.NotifyType.NTP_STOCK_CHANGED)
            {
                if (singleInstance == null)
                {
                    singleInstance = new BullishBearishInfo();
                }
            }
            else if (typeVal == (int)plc.NotifyType.NTP_STOCK_UPDATED)
            {
                if (singleInstance == null)
                {
                    singleInstance = new BullishBearishInfo();
                }
            }
            else if (typeVal == (int)plc.NotifyType.NTP_CALLOUT_STOCK)
            {
                // Expects a CodeInfo in slot 0 and a boxed bool in slot 1; the as-cast yields null
                // for a mismatched slot 0, while the slot 1 cast throws.
                plc.CodeInfo ci = paramArray[0] as plc.CodeInfo;
                bool isKanZhang = (bool)paramArray[1];

                if (singleInstance == null)
                {
                    singleInstance = new BullishBearishInfo();
                }

                singleInstance.SetCodeInfo(ci, isKanZhang);
                ShowPluginWindow();
            }
        }



        override public void NotifySpecific(int typeVal, object[] paramArray)
        {
            if (singleInstance == null)
            {
                singleInstance = new BullishBearishInfo();
            }
            // Shows the window before setYuCe receives the raw paramArray, whereas the callout
            // branch sets code info first.
            ShowPluginWindow();
            singleInstance.setYuCe(paramArray);
        }

    }
}
