// Stand-in of the host's plug-in panel (stubs/plc): only the members that the plug-in calls.
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace plc
{
    public class PluginUC : UserControl
    {
        public static readonly DependencyProperty WindowTitleProperty =
            DependencyProperty.Register("WindowTitle", typeof(string), typeof(PluginUC));

        /// <summary>
        /// 订阅了行情的品种
        /// </summary>
        List<CodeInfo> subscribed = new List<CodeInfo>();

        /// <summary>
        /// 承载面板的窗口以它为标题
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return (string)GetValue(WindowTitleProperty);
            }
            set
            {
                SetValue(WindowTitleProperty, value);
            }
        }

        public virtual void SaveLayout(XmlWriter storeWriter)
        {
        }

        public virtual void LoadLayout(XmlElement documentContentElement)
        {
        }

        public virtual void Close()
        {
        }

        public virtual void OnReceiveSnapShotOrUpdateCallBack(RealData realData)
        {
        }

        /// <summary>
        /// Sends each instrument's snapshot from a thread-pool thread, as the quote feed does,
        /// unless ClearUpdate dropped the instrument before.
        /// </summary>
        public void RequestSnapShotPlusUpdate(List<CodeInfo> codeInfos)
        {
            lock (subscribed)
            {
                subscribed.AddRange(codeInfos);
            }
            foreach (CodeInfo codeInfo in codeInfos)
            {
                ThreadPool.QueueUserWorkItem(delegate
                {
                    bool wanted;
                    lock (subscribed)
                    {
                        wanted = subscribed.Contains(codeInfo);
                    }
                    if (wanted)
                    {
                        OnReceiveSnapShotOrUpdateCallBack(codeInfo.Quote);
                    }
                });
            }
        }

        public void ClearUpdate(List<CodeInfo> codeInfos)
        {
            lock (subscribed)
            {
                subscribed.RemoveAll(codeInfos.Contains);
            }
        }
    }
}
