// Stand-in of the shared library's pager (stubs/): only the members that the plug-in calls.
using System.Windows;
using System.Windows.Controls;

namespace KiiikCommon
{
    /// <summary>
    /// 翻页控件：显示当前页和总页数，上一页、下一页按钮按零起的页号调用 ShowPageFunction。
    /// </summary>
    public class PageSpliter : UserControl
    {
        #region ----------变量----------

        public delegate void ShowPage(int num);

        Button previous = new Button { Content = "上一页", IsEnabled = false };
        Button next = new Button { Content = "下一页", IsEnabled = false };
        TextBlock pageText = new TextBlock { Text = "第0/0页", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 8, 0) };
        int number;
        int totalNum;
        #endregion

        #region ----------初始化----------
        public PageSpliter()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            panel.Children.Add(previous);
            panel.Children.Add(pageText);
            panel.Children.Add(next);
            Content = panel;
            // Number is one-based, the page index that ShowPageFunction takes is zero-based.
            previous.Click += delegate { ShowPageFunction(Number - 2); };
            next.Click += delegate { ShowPageFunction(Number); };
        }
        #endregion

        #region ----------属性----------
        public ShowPage ShowPageFunction { get; set; }

        /// <summary>
        /// 每页行数
        /// </summary>
        public int PerpageNum { get; set; }

        /// <summary>
        /// 当前显示的页，从1起；0表示没有显示任何页
        /// </summary>
        public int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                Refresh();
            }
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        public int TotalNum
        {
            get
            {
                return totalNum;
            }
            set
            {
                totalNum = value;
                Refresh();
            }
        }
        #endregion

        private void Refresh()
        {
            int pageCount = (totalNum + PerpageNum - 1) / PerpageNum;
            pageText.Text = "第" + number + "/" + pageCount + "页";
            previous.IsEnabled = number > 1;
            next.IsEnabled = number < pageCount;
        }
    }
}
