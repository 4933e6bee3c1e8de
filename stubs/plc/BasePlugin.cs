// Stand-in of the host's plug-in base class (stubs/plc): only the members that the plug-in calls.
using System.Windows;
using System.Windows.Data;

namespace plc
{
    public class BasePlugin
    {
        Window window;

        public virtual PluginUC GetPluginUserControl()
        {
            return null;
        }

        public virtual void Notify(int typeVal, object[] paramArray)
        {
        }

        public virtual void NotifySpecific(int typeVal, object[] paramArray)
        {
        }

        /// <summary>
        /// 在一个窗口中显示插件面板：第一次调用时建窗口，之后把它提到最前
        /// </summary>
        public void ShowPluginWindow()
        {
            if (window == null)
            {
                PluginUC pluginUC = GetPluginUserControl();
                window = new Window { Content = pluginUC, Width = 800, Height = 600 };
                window.SetBinding(Window.TitleProperty, new Binding("WindowTitle") { Source = pluginUC });
                window.Show();
            }
            else
            {
                window.Activate();
            }
        }
    }
}
