// The start: a short program that does the host's part for the plug-in, with the host stand-in.
using System;
using System.Windows;
using System.Xml;
using plc;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// CODE MARKET up|down: calls out an instrument, as the host does (no arguments: the data's
        /// gold instrument, rising); user NAME: opens NAME's prediction record, as the chat plug-in
        /// does; layout FILE: restores a layout that an earlier run wrote to layout.xml.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application application = new Application();
            BullishBearish.Plugin plugin = new BullishBearish.Plugin();
            PluginUC panel = plugin.GetPluginUserControl();
            if (args.Length == 2 && args[0] == "user")
            {
                plugin.NotifySpecific(0, new object[] { "", args[1], "1" });
            }
            else if (args.Length == 2 && args[0] == "layout")
            {
                XmlDocument document = new XmlDocument();
                document.Load(args[1]);
                panel.LoadLayout(document.DocumentElement);
                plugin.ShowPluginWindow();
            }
            else
            {
                if (args.Length == 0)
                {
                    args = new string[] { "AUTD", ((int)MARKET_TYPE.MARKET_TYPE_GOLD).ToString(), "up" };
                }
                plugin.Notify((int)NotifyType.NTP_CALLOUT_STOCK,
                    new object[] { API.GetCodeInfo(args[0], (MARKET_TYPE)int.Parse(args[1])), args[2] == "up" });
            }
            application.Exit += delegate
            {
                using (XmlWriter writer = XmlWriter.Create("layout.xml", new XmlWriterSettings { Indent = true }))
                {
                    writer.WriteStartElement("Layout");
                    panel.SaveLayout(writer);
                    writer.WriteEndElement();
                }
                panel.Close();
            };
            application.Run();
        }
    }
}
