/*
 * Runs a WPF plugin panel with three views in one host. The first is a list of users' rising or
 * falling calls on one code, under a live price header. The second is one user's prediction
 * history with summary stats, and the third is a winners ranking. Each view loads in two steps: a
 * count request, then row replies. The "Total N" reply to the count sets up a page splitter and
 * asks for page 0 through showPage. Row replies are text split on '^', '@' and '|' into
 * BullishBearishInfoMation items bound to a grid. flag tells showPage which request to send, and
 * currentPage carries the requested page to the splitter. Location records which view last
 * received rows, so SaveLayout and LoadLayout can restore it. API callbacks make their UI changes
 * on the application dispatcher, and the friend and chat buttons forward to the KChat plugin.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Collections.ObjectModel;
using KiiikCommon;
using System.Drawing;

namespace BullishBearish
{
    public partial class BullishBearishInfo : plc.PluginUC
    {
        #region ----------变量----------

        /// <summary>
        /// Foreground for prices below the reference close in the live header; prices at or above
        /// it are drawn in red.
        /// </summary>
        System.Windows.Media.Color green = System.Windows.Media.Color.FromRgb(0, 206, 0);
        /// <summary>
        /// All three splitters share this, so it holds the page of whichever view paged last, not
        /// of the view now visible.
        /// </summary>
        int currentPage;
        /// <summary>
        /// Only the row callbacks set this, and switching grids does not. SaveLayout therefore
        /// persists the view that last received rows, and writes nothing while the value is still
        /// 0.
        /// </summary>
        int Location; // 在哪个GRID里面。1 看涨信息 2 预测追踪 3 赢家榜
        /// <summary>
        /// Title of the call list, kept so Back_Click and fanhui_click can restore it after the
        /// history or winners view has replaced WindowTitle.
        /// </summary>
        string title = "";
        /// <summary>
        /// Every parsed row of the current call-list page, including rows that found no user
        /// details. friend_Click rebuilds the visible collection from this.
        /// </summary>
        List<BullishBearishInfoMation> list = new List<BullishBearishInfoMation>();
        /// <summary>
        /// Parsed winners rows before the join with user details; friend1_Click rebuilds
        /// YingJiafomation from this.
        /// </summary>
        List<BullishBearishInfoMation> YingJiaList = new List<BullishBearishInfoMation> { };

        /// <summary>
        /// Code shown in the call list. Its Fluct sets the price format in the call-list and
        /// live-price paths, and its code and market are written to the layout.
        /// </summary>
        plc.CodeInfo currentCodeInfo;
        /// <summary>
        /// Scratch item that the parser loops overwrite for every row; it carries nothing from one
        /// call to the next.
        /// </summary>
        BullishBearishInfoMation bulish;
        /// <summary>
        /// Code whose live updates are subscribed, so SetCodeInfo and Close can cancel that
        /// subscription later.
        /// </summary>
        public plc.CodeInfo lastCodeInfo = null;
        /// <summary>
        /// true selects the rising list and its header controls, false the falling list and its
        /// controls.
        /// </summary>
        bool isKZD = false;
        /// <summary>
        /// Written by every view switch and by LoadLayout, and read by showPage on each page
        /// request, so it must name the view whose splitter is paging.
        /// </summary>
        int flag = 0;
        /// <summary>
        /// Set to 1 by LoadLayout when it restores the winners list, and back to 0 by SetCodeInfo.
        /// </summary>
        int startAtYingJia;
        /// <summary>
        /// Raised through OnPropertyChanged by the setters of the three bound collections.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Key sent with history requests under flag 5: the resolved user ID after userCallbak, or
        /// the bare name on setYuCe's direct path.
        /// </summary>
        string yuCeUser = "";
        /// <summary>
        /// First space-separated token of the user passed to setYuCe.
        /// </summary>
        string yuCeName = "";
        /// <summary>
        /// User shown in the history view: either a row's User or "ID name" after userCallbak.
        /// AddFriend_Click picks the name from it, and SaveLayout stores it as userId.
        /// </summary>
        string UserName = "";
        #endregion

        #region ----------初始化----------
        public BullishBearishInfo()
        {
            // The three splitters share showPage, which tells them apart by flag. Each asks for 10
            // rows per page, matching the fixed size of 10 in every page request.
            // BullishInfomation stays null here until SetCodeInfo creates it, and the call-list
            // callback and friend_Click use it.
            InitializeComponent();
            pagespliter.ShowPageFunction = new PageSpliter.ShowPage(showPage);
            pagespliter.PerpageNum = 10;
            pagespliter1.ShowPageFunction = new PageSpliter.ShowPage(showPage);
            pagespliter1.PerpageNum = 10;
            pagespliter2.ShowPageFunction = new PageSpliter.ShowPage(showPage);
            pagespliter2.PerpageNum = 10;
            YuceInfomation = new ObservableCollection<BullishBearishInfoMation>();
            YingJiafomation = new ObservableCollection<BullishBearishInfoMation>();
        }

        /// <summary>
        /// All three page splitters call this one method, and flag decides which request it sends.
        /// Flag 1 pages the call list, 2 pages prediction history by the selected user's ID, 5
        /// pages it by yuCeUser after a layout restore, and 3 pages the winners list. Every request asks
        /// for 10 rows to match PerpageNum.
        /// </summary>
        void showPage(int num)
        {
            // Flag 2 reads selectedRow, which YueCe_Click and ZhuiZhong_Click assign just before
            // they set flag 2.
            if (flag == 1)
            {
                // Here the first argument is 1 together with a page size and page index;
                // SetCodeInfo opens the view with 2 and zeros.
                plc.API.GetKanZhangDieInfo(1, 10, num, isKZD, currentCodeInfo, KanZhangDieCallBackFunc);
            }
            else if (flag == 2)
                plc.API.GetYuCeInfo("3", 10, num, selectedRow.UserID.ToString(), YueceInfoCallBackFunc);
            else if (flag == 5)
            {
                // Flag 5 keys by yuCeUser instead of a selected row, because setYuCe opens the
                // view with no grid selection. Its replies go to yuInfoCallbak rather than
                // YueceInfoCallBackFunc.
                plc.API.GetYuCeInfo("3", 10, num, yuCeUser, yuInfoCallbak);
            }
            else if (flag == 3)
            {
                // Winners use 2 for a page here, while WinPanel_Click and LoadLayout open with 1
                // and zeros, the reverse of the call-list numbers.
                plc.API.GetYingJiaInfo(2, 10, num, YingJiaCallBackFunc);
            }
            // The page index is zero-based, so page 0 is stored as 1. The data callbacks copy currentPage
            // into the splitter's Number when rows arrive.
            currentPage = num + 1;
        }

        /// <summary>
        /// Plain accessor; setting it neither subscribes to live prices nor reloads the list,
        /// unlike SetCodeInfo.
        /// </summary>
        public plc.CodeInfo CurrentCodeInfo
        {
            get
            {
                return currentCodeInfo;
            }
            set
            {
                currentCodeInfo = value;
            }
        }
        /// <summary>
        /// The live-price callback reads this to choose which header set to write. Setting it
        /// directly does not switch KanzhangGrid and KanDieGrid.
        /// </summary>
        public bool IsKZD
        {
            get
            {
                return isKZD;
            }
            set
            {
                isKZD = value;
            }
        }

        #endregion

        #region ------三个Grid的显示与否------

        /// <summary>
        /// 预测追踪赢家榜看涨看跌Grid的显示与隐藏
        /// </summary>
        private void YuCeZhuiGridVisble()
        {
            // Shows Back because this variant is used when the history view is opened from one of
            // the lists. setYuCe uses the NoBack variant instead.
            YuCeZhuiGrid.Visibility = System.Windows.Visibility.Visible;
            KanZhangDieGrid.Visibility = System.Windows.Visibility.Collapsed;
            WinGrid.Visibility = System.Windows.Visibility.Collapsed;
            Back.Visibility = System.Windows.Visibility.Visible;
        }
        private void YuCeZhuiGridVisbleNoBack()
        {
            YuCeZhuiGrid.Visibility = System.Windows.Visibility.Visible;
            KanZhangDieGrid.Visibility = System.Windows.Visibility.Collapsed;
            WinGrid.Visibility = System.Windows.Visibility.Collapsed;
            Back.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 看涨看跌Grid的显示与隐藏
        /// </summary>
        private void KanZhangDieGridVisble()
        {
            // Only the three grids change here; Back and fanhui keep whatever visibility they last
            // had.
            YuCeZhuiGrid.Visibility = System.Windows.Visibility.Collapsed;
            KanZhangDieGrid.Visibility = System.Windows.Visibility.Visible;
            WinGrid.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 赢家榜Grid的显示与隐藏  从indo页面进来的
        /// </summary>
        private void YingJiaGridVisble()
        {
            // fanhui returns to the call list, so it is shown only when the winners view is
            // entered from there.
            YuCeZhuiGrid.Visibility = System.Windows.Visibility.Collapsed;
            KanZhangDieGrid.Visibility = System.Windows.Visibility.Collapsed;
            WinGrid.Visibility = System.Windows.Visibility.Visible;
            fanhui.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// 赢家榜Grid的显示与隐藏 从默认布局中进来的
        /// </summary>
        private void YingJiaGridVisbleNoBack()
        {
            // LoadLayout pairs this with startAtYingJia = 1, so Back in the history view comes
            // back here instead of to a call list that was never loaded.
            YuCeZhuiGrid.Visibility = System.Windows.Visibility.Collapsed;
            KanZhangDieGrid.Visibility = System.Windows.Visibility.Collapsed;
            WinGrid.Visibility = System.Windows.Visibility.Visible;
            fanhui.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        #region ----------看涨看跌----------

        /// <summary>
        /// isKanZhang selects the rising (true) or falling (false) call list. Each mode has its own header
        /// row and label set, and only one of the two is visible.
        /// </summary>
        public void SetCodeInfo(plc.CodeInfo newCodeInfo, bool isKanZhang)
        {
            // Flag 1 routes paging to the call list. Clearing startAtYingJia makes Back in the
            // history view return to this list rather than to the winners list.
            flag = 1;
            startAtYingJia = 0;
            KanZhangDieGridVisble();
            // Drops the previous code's live subscription before a new one is made, so
            // OnReceiveSnapShotOrUpdateCallBack is fed by one code at a time.
            if (lastCodeInfo != null)
            {
                ClearUpdate(new List<plc.CodeInfo> { lastCodeInfo });
            }
            bulish = new BullishBearishInfoMation();
            // Assigning a new collection raises PropertyChanged. The Clear after it acts on the
            // new, already empty collection.
            BullishInfomation = new ObservableCollection<BullishBearishInfoMation>();
            BullishInfomation.Clear();

            // On null the call grid is shown and emptied, but no subscription or request is made
            // and currentCodeInfo keeps its old value.
            if (newCodeInfo == null)
                return;
            currentCodeInfo = newCodeInfo;
            this.isKZD = isKanZhang;
            // Each mode fills its own header set. OnReceiveSnapShotOrUpdateCallBack later writes
            // to the same set by testing IsKZD.
            if (isKZD)
            {
                KanzhangGrid.Visibility = Visibility.Visible;
                KanDieGrid.Visibility = Visibility.Collapsed;
                Code.Content = newCodeInfo.Name;
                DaiHao.Content = newCodeInfo.Code;
                WindowTitle = "看涨信息";
                title = "看涨信息";
            }
            else if (!isKZD)
            {
                KanzhangGrid.Visibility = Visibility.Collapsed;
                KanDieGrid.Visibility = Visibility.Visible;
                Code1.Content = newCodeInfo.Name;
                DaiHao1.Content = newCodeInfo.Code;
                WindowTitle = "看跌信息";
                title = "看跌信息";
            }
            // Subscribes to live prices for the new code and remembers it in lastCodeInfo for the
            // next switch or for Close.
            RequestSnapShotPlusUpdate(new List<plc.CodeInfo> { newCodeInfo });
            lastCodeInfo = newCodeInfo;
            // The "Total N" reply to this call makes KanZhangDieCallBackFunc call showPage(0),
            // which asks for the first 10 rows. For example, "Total 23" sets TotalNum to 23,
            // requests page 0 and sets currentPage to 1.
            plc.API.GetKanZhangDieInfo(2, 0, 0, isKanZhang, currentCodeInfo, KanZhangDieCallBackFunc);
        }

        public override void Close()
        {
            // Cancels the live-price subscription for lastCodeInfo when the panel closes.
            if (lastCodeInfo != null)
            {
                ClearUpdate(new List<plc.CodeInfo> { lastCodeInfo });
            }
        }
        /// <summary>
        /// 请求数据
        /// </summary>
        /// <param name="content"></param>
        private void KanZhangDieCallBackFunc(string content)
        {
            if (Application.Current == null)
                return;
            // Invoke runs the delegate synchronously on the UI thread, so list, the bound
            // collection and the splitter are all changed on that thread.
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // Count reply. TotalNum is zeroed first, then the rows and page number are reset,
                // then the real count is set. A count of 0 requests no page and leaves the grid
                // empty.
                if (content.StartsWith("Total"))
                {
                    pagespliter.TotalNum = 0;
                    list.Clear();
                    BullishInfomation.Clear();
                    pagespliter.Number = 0;
                    pagespliter.TotalNum = int.Parse(content.Split(' ')[1]);
                    if (pagespliter.TotalNum != 0)
                    {
                        // showPage runs synchronously here. It sends the page request and sets
                        // currentPage to 1 before the lines after this branch copy it to Number.
                        pagespliter.ShowPageFunction(0);
                    }
                }
                else
                {
                    int xiaoshu;
                    string xiaoshu1;
                    // Builds the number format from the code's price step: each digit after the
                    // decimal point becomes a zero. A Fluct printed as 0.01 gives 4 - 1 - 1 = 2
                    // digits and the format 0.00; a step with no point gives 0.
                    if (currentCodeInfo.Fluct.ToString().IndexOf('.') >= 0)
                    {
                        xiaoshu = currentCodeInfo.Fluct.ToString().Length - currentCodeInfo.Fluct.ToString().IndexOf('.') - 1;
                        xiaoshu1 = "0.";
                        for (int i = 0; i < xiaoshu; i++)
                        {
                            xiaoshu1 += "0";
                        }
                    }
                    else
                    {
                        xiaoshu = 0;
                        xiaoshu1 = "0";
                    }
                    

                    // A row reply has two sections joined by '^': call rows first, user details
                    // second. A reply with no '^' only empties the grid.
                    string[] allnum = content.Split('^');

                    if (allnum.Length == 1)
                    {
                        list.Clear();
                        BullishInfomation.Clear();
                    }
                    else
                    {
                        list.Clear();
                        BullishInfomation.Clear();
                        if (allnum.Length != 0)
                        {
                            // Each '@' item of the first section is date|price|accuracy|user
                            // ID|user|result. Empty items, such as the one after a trailing '@',
                            // are skipped.
                            string[] num0 = allnum[0].Split('@');
                            for (int i = 0; i < num0.Length; i++)
                            {
                                bulish = new BullishBearishInfoMation();

                                if (num0[i] != "")
                                {
                                    string[] num1 = num0[i].Split('|');
                                    bulish.Date = num1[0];
                                    // The price is re-printed in the step format, so a reply of
                                    // 3.5 with format 0.00 shows 3.50.
                                    bulish.Price = double.Parse(num1[1]).ToString(xiaoshu1);
                                    bulish.SureHistory = num1[2];
                                    bulish.UserID = int.Parse(num1[3]);
                                    bulish.User = num1[4];
                                    bulish.Result = num1[5];
                                    // Result 0 and result 1 pick the two result icons; any other
                                    // value leaves ImageSour2 unset.
                                    if (bulish.Result == "0")
                                    {
                                        Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/不准确.png", UriKind.RelativeOrAbsolute);
                                        bulish.ImageSour2 = new BitmapImage(uri);
                                    }
                                    else if (bulish.Result == "1")
                                    {
                                        Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/准确.png", UriKind.RelativeOrAbsolute);
                                        bulish.ImageSour2 = new BitmapImage(uri);
                                    }
                                    list.Add(bulish);
                                }
                            }
                            // Second-section items are user|display name|base64 avatar|friend
                            // status, and they join to call rows on the User field. A call row is
                            // added to the grid once for each matching detail item, so a row with
                            // no match stays in list but is not shown.
                            string[] num01 = allnum[1].Split('@');
                            foreach (BullishBearishInfoMation b in list)
                            {
                                for (int i = 0; i < num01.Length; i++)
                                {
                                    if (num01[i] != "")
                                    {
                                        string[] num2 = num01[i].Split('|');
                                        if (b.User == num2[0])
                                        {
                                            b.UserName = num2[1];
                                            // An empty avatar becomes null through both helpers
                                            // and falls back to the packaged online image.
                                            ImageSource imgSource = ChangeBitmapToImageSource(GetImageFromBase64(num2[2]));
                                            if (imgSource == null)
                                            {
                                                Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/online.png", UriKind.RelativeOrAbsolute);
                                                b.ImageSour = new BitmapImage(uri);
                                            }
                                            else
                                                b.ImageSour = imgSource;
                                            b.IsFriend = num2[3];
                                            // Statuses 0 and 4 both give the add-friend caption, 1
                                            // the chat caption, 2 the pending caption and 3 no
                                            // caption. An unlisted status leaves IsFriendName
                                            // unset. friend_Click compares the clicked button's
                                            // content against these same captions.
                                            if (b.IsFriend == "0")
                                            {
                                                b.IsFriendName = "加为好友";
                                            }
                                            else if (b.IsFriend == "1")
                                            {
                                                b.IsFriendName = "开始聊天";
                                            }
                                            else if (b.IsFriend == "2")
                                            {
                                                b.IsFriendName = "等待确认";
                                            }
                                            else if (b.IsFriend == "3")
                                            {
                                                b.IsFriendName = "";
                                            }
                                            else if (b.IsFriend == "4")
                                            {
                                                b.IsFriendName = "加为好友";
                                            }
                                            BullishInfomation.Add(b);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs for count and row replies alike, so Location becomes 1 even when the count
                // is 0.
                dgKanZD.ItemsSource = BullishInfomation;
                pagespliter.Number = currentPage;
                Location = 1;
            });
        }

        /// <summary>
        /// The setter raises PropertyChanged so bindings to this property follow a replaced
        /// collection. The callbacks also assign ItemsSource directly.
        /// </summary>
        public ObservableCollection<BullishBearishInfoMation> BullishInfomation
        {
            get { return bullishInfomation; }
            set
            {
                bullishInfomation = value;
                OnPropertyChanged("BullishInfomation");
            }
        }

        public ObservableCollection<BullishBearishInfoMation> YuceInfomation
        {
            get { return yucefomation; }
            set
            {
                yucefomation = value;
                OnPropertyChanged("YuceInfomation");
            }
        }

        public ObservableCollection<BullishBearishInfoMation> YingJiafomation
        {
            get { return yingJiafomation; }
            set
            {
                yingJiafomation = value;
                OnPropertyChanged("YingJiafomation");
            }
        }

        /// <summary>
        /// Raises the event only when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        private ObservableCollection<BullishBearishInfoMation> bullishInfomation;
        private ObservableCollection<BullishBearishInfoMation> yucefomation;
        private ObservableCollection<BullishBearishInfoMation> yingJiafomation;

        /// <summary>
        /// Updates the price header of whichever mode IsKZD selects from each live quote. The price
        /// uses the code's step format, while the change and the percentage always use two
        /// decimals.
        /// </summary>
        public override void OnReceiveSnapShotOrUpdateCallBack(plc.RealData realData)
        {
            // The reference close is the previous settlement price, except on LME, where the
            // previous close is used instead.
            double close = realData.prevSettlementPrice;
            int xiaoshu;
            string xiaoshu1;
            if (currentCodeInfo.Fluct.ToString().IndexOf('.') >= 0)
            {
                xiaoshu = currentCodeInfo.Fluct.ToString().Length - currentCodeInfo.Fluct.ToString().IndexOf('.') - 1;
                xiaoshu1 = "0.";
                for (int i = 0; i < xiaoshu; i++)
                {
                    xiaoshu1 += "0";
                }
            }
            else
            {
                xiaoshu = 0;
                xiaoshu1 = "0";
            }
            if (currentCodeInfo != null)
            {
                if (currentCodeInfo.UpperMarket.MarketType == plc.MARKET_TYPE.MARKET_TYPE_LME)
                {
                    close = realData.prevClose;
                }
            }

            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                if (IsKZD)
                {
                    Price.Content = realData.newprice.ToString(xiaoshu1);
                    System.Windows.Media.Brush brush;
                    // A price below the reference is green with a down arrow and a '-' sign; an
                    // equal or higher price is red with an up arrow and '+'. With close 400 and
                    // price 404, the change reads +4.00 and the percentage +1.00%.
                    if (realData.newprice < close)
                    {
                        brush = new SolidColorBrush(green);
                        Sanjiao.Source = new BitmapImage(
                            new Uri("/BullishBearish;component/Image/down.png", UriKind.RelativeOrAbsolute));

                        ZhangJia.Foreground = brush;
                        Price.Foreground = brush;
                        Zangdie.Foreground = brush;
                        Zangdie.Content = "-" + (close - realData.newprice).ToString("0.00");
                    }
                    else
                    {
                        brush = new SolidColorBrush(Colors.Red);
                        Sanjiao.Source = new BitmapImage(
                            new Uri("/BullishBearish;component/Image/up.png", UriKind.RelativeOrAbsolute));
                        ZhangJia.Foreground = brush;
                        Zangdie.Foreground = brush;
                        Price.Foreground = brush;
                        Zangdie.Content = "+" + (realData.newprice - close).ToString("0.00");
                    }

                    // A zero reference would make the percentage divide by zero, so it shows a
                    // dash in the change colour instead.
                    if (close == 0)
                    {
                        Zangdiebi.Content = "——";
                        Zangdiebi.Foreground = Zangdie.Foreground;
                    }
                    else
                    {
                        if (realData.newprice < close)
                        {
                            Zangdiebi.Content = "-" + ((close - realData.newprice) * 100 / close).ToString("0.00") + "%";
                            brush = new SolidColorBrush(green);
                        }
                        else
                        {
                            Zangdiebi.Content = "+" + ((realData.newprice - close) * 100 / close).ToString("0.00") + "%";
                            brush = new SolidColorBrush(Colors.Red);
                        }
                        Zangdiebi.Foreground = brush;
                    }

                }
                else if (!IsKZD)
                {
                    // Mirror of the branch above for the falling-mode controls, with the same
                    // colours, signs and zero check.
                    Price1.Content = realData.newprice.ToString(xiaoshu1);
                    System.Windows.Media.Brush brush;
                    if (realData.newprice < close)
                    {
                        brush = new SolidColorBrush(green);
                        Sanjiao1.Source = new BitmapImage(
                            new Uri("/BullishBearish;component/Image/down.png", UriKind.RelativeOrAbsolute));

                        ZhangJia1.Foreground = brush;
                        Price1.Foreground = brush;
                        Zangdie1.Foreground = brush;
                        Zangdie1.Content = "-" + (close - realData.newprice).ToString("0.00");
                    }
                    else
                    {
                        brush = new SolidColorBrush(Colors.Red);
                        Sanjiao1.Source = new BitmapImage(
                            new Uri("/BullishBearish;component/Image/up.png", UriKind.RelativeOrAbsolute));
                        ZhangJia1.Foreground = brush;
                        Zangdie1.Foreground = brush;
                        Price1.Foreground = brush;
                        Zangdie1.Content = "+" + (realData.newprice - close).ToString("0.00");
                    }
                    if (close == 0)
                    {
                        Zangdiebi1.Content = "——";
                        Zangdiebi1.Foreground = Zangdie1.Foreground;
                    }
                    else
                    {
                        if (realData.newprice < close)
                        {
                            Zangdiebi1.Content = "-" + ((close - realData.newprice) * 100 / close).ToString("0.00") + "%";
                            brush = new SolidColorBrush(green);
                        }
                        else
                        {
                            Zangdiebi1.Content = "+" + ((realData.newprice - close) * 100 / close).ToString("0.00") + "%";
                            brush = new SolidColorBrush(Colors.Red);
                        }
                        Zangdiebi1.Foreground = brush;
                    }
                }
            });
        }
        #endregion

        private void PluginUC_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #region ---------获取图片---------
        /// <summary>
        /// Null or empty input returns null, which callers turn into the default avatar. Invalid
        /// base64 throws FormatException. The stream is left open because a GDI+ Bitmap built from
        /// a stream needs that stream for the bitmap's lifetime.
        /// </summary>
        public Bitmap GetImageFromBase64(string base64string)
        {
            //防止传过来的base64string为null
            if (base64string == "" || base64string == null)
            {
                return null;
            }
            //将base64String转为bitmap对象
            byte[] bytedata = Convert.FromBase64String(base64string);
            MemoryStream ms = new MemoryStream(bytedata);
            return new Bitmap(ms);
        }

        /// <summary>
        /// Copies a GDI+ bitmap into a WPF ImageSource. Null passes through as null, so
        /// GetImageFromBase64 can be chained straight into this.
        /// </summary>
        public ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }
            IntPtr intPtr = bitmap.GetHbitmap();
            ImageSource imgSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                intPtr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // The ImageSource holds its own copy, so the GDI handle and the bitmap are freed here.
            DeleteObject(intPtr);
            bitmap.Dispose();
            return imgSource;
        }

        /// <summary>
        /// Frees the HBITMAP that GetHbitmap creates, which garbage collection does not release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        #endregion

        #region  ---------添加为好友看跌看跌----------
        /// <summary>
        /// 在看涨看跌界面中加为好友
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        BullishBearishInfoMation selectedRow;
        /// <summary>
        /// Handles the friend button in a call row. It acts on the grid's selected item and
        /// branches on the button's caption; a guest or unset user only gets a login prompt, and
        /// nothing is sent.
        /// </summary>
        private void friend_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            bool isLogout = false;
            if (plc.API.GetUsername() == "guest" || plc.API.GetUsername() == null)
            {
                isLogout = true;
                MessageBox.Show("请登录后进行操作", "提示");
                return;
            }
            // The grid's selected item, not the button's own row, names the user. selectedRow is
            // also shared with the history view and with showPage under flag 2.
            selectedRow = (BullishBearishInfoMation)dgKanZD.SelectedItem;
            if (b.Content.ToString() == "加为好友")
            {
                // Adding sends the request to KChat, then rebuilds the grid from list with every
                // row of that user ID marked pending (status 2). The rebuilt grid also includes
                // rows that had no user details in the reply.
                BullishInfomation.Clear();
                plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_ADDFRIEND, "KChat", new object[] { plc.API.GetUsername(), isLogout, selectedRow.User });

                foreach (BullishBearishInfoMation bb in list)
                {
                    if (bb.UserID == selectedRow.UserID)
                    {
                        bb.IsFriend = "2";
                        bb.IsFriendName = "等待确认";
                    }
                    BullishInfomation.Add(bb);
                }
            }
            else if (b.Content.ToString() == "开始聊天")
            {
                // Chat only notifies KChat and changes no row.
                plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_CHAT, "KChat", new object[] { plc.API.GetUsername(), isLogout, selectedRow.User });
            }
        }
        #endregion

        #region ---------预测追踪---------
        /// <summary>
        /// 预测追踪单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void YueCe_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the history view with Back shown and sets flag 2 before checking the
            // selection. With nothing selected, the view is shown but no request is sent.
            WindowTitle = "预测追踪";
            flag = 2;
            YuCeZhuiGridVisble();
            selectedRow = (BullishBearishInfoMation)dgKanZD.SelectedItem;
            if (selectedRow == null)
                return;
            // The selected row's User becomes UserName, which AddFriend_Click uses and SaveLayout
            // writes as userId.
            UserName = selectedRow.User;
            Util.Log("看涨跌中的预测追踪 UserName:" + UserName);
            if (selectedRow != null)
            {
                // Two requests keyed by user ID, types 1 and 2. Both replies go to
                // YueceInfoCallBackFunc, which tells a "P " stats reply from a "Total " count or
                // history rows by the reply's prefix.
                plc.API.GetYuCeInfo("1", 0, 0, selectedRow.UserID.ToString(), YueceInfoCallBackFunc);
                // The header starts from the row's cached avatar, name and accuracy; a later "P "
                // reply overwrites the accuracy label.
                Photos.Source = selectedRow.ImageSour;
                labName.Content = selectedRow.UserName;
                LabZhunQ.Content = selectedRow.SureHistory;
                // AddFriend's Tag and caption follow the same status codes as the list captions,
                // and status 3 hides the button.
                if (selectedRow.IsFriend == "0")
                {
                    AddFriend.Tag = "0";
                    AddFriend.Content = "加为好友";
                    AddFriend.Visibility = Visibility.Visible;
                }
                else if (selectedRow.IsFriend == "1")
                {
                    AddFriend.Tag = "1";
                    AddFriend.Content = "开始聊天";
                    AddFriend.Visibility = Visibility.Visible;
                }
                else if (selectedRow.IsFriend == "2")
                {
                    AddFriend.Tag = "2";
                    AddFriend.Content = "等待确认";
                    AddFriend.Visibility = Visibility.Visible;
                }
                else if (selectedRow.IsFriend == "3")
                {
                    AddFriend.Tag = "3";
                    AddFriend.Visibility = Visibility.Collapsed;
                }
                else if (selectedRow.IsFriend == "4")
                {
                    AddFriend.Tag = "4";
                    AddFriend.Content = "加为好友";
                    AddFriend.Visibility = Visibility.Visible;
                }
                plc.API.GetYuCeInfo("2", 0, 0, selectedRow.UserID.ToString(), YueceInfoCallBackFunc);
            }

        }

        /// <summary>
        /// 根据code得小数点位数
        /// </summary>
        /// <param name="fluct"></param>
        /// <returns></returns>
        string getxiaoshu(decimal fluct)
        {
            // Same derivation as the inline blocks in the callbacks. Fluct 0.5 prints with one
            // digit after the point and gives 0.0. A decimal keeps trailing zeros, so 0.10 gives
            // 0.00.
            int xiaoshu;
            string xiaoshu1;
            if (fluct.ToString().IndexOf('.') >= 0)
            {
                xiaoshu = fluct.ToString().Length - fluct.ToString().IndexOf('.') - 1;
                xiaoshu1 = "0.";
                for (int i = 0; i < xiaoshu; i++)
                {
                    xiaoshu1 += "0";
                }
            }
            else
            {
                xiaoshu = 0;
                xiaoshu1 = "0";
            }
            return xiaoshu1;
        }

        /// <summary>
        /// 预测追踪返回数据
        /// </summary>
        /// <param name="content"></param>
        private void YueceInfoCallBackFunc(string content)
        {
            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // Stats reply: the '|' fields of the text after the first space, up to the next
                // space, fill five labels. The fifth field gets '%' appended, and "非数字" in the
                // first or fifth field is shown as 0.
                if (content.StartsWith("P "))
                {
                    string num = content.Split(' ')[1];
                    string[] num1 = num.Split('|');
                    LabZhunQ.Content = num1[0];
                    if (num1[0] == "非数字")
                    {
                        LabZhunQ.Content = "0";
                    }
                    LabZhengNu.Content = num1[1];
                    LabCuoNu.Content = num1[2];
                    labPaiM.Content = num1[3];
                    labDaBai.Content = num1[4] + "%";
                    if (num1[4] == "非数字")
                    {
                        labDaBai.Content = "0";
                    }
                }
                else if (content.StartsWith("Total "))
                {
                    // Resets paging and requests page 0 through showPage, which under flag 2 asks
                    // by the selected row's ID. Unlike the call list, ItemsSource and Location are
                    // not touched on this reply.
                    pagespliter1.TotalNum = 0;
                    YuceInfomation.Clear();
                    pagespliter1.Number = 0;
                    pagespliter1.TotalNum = int.Parse(content.Split(' ')[1]);
                    if (pagespliter1.TotalNum != 0)
                    {
                        pagespliter1.ShowPageFunction(0);
                    }

                }
                else
                {
                    // An error reply zeroes the stats labels, empties the grid and returns before
                    // Location is set, so the layout keeps the view it last recorded.
                    if (content.Contains("查询出错"))
                    {
                        pagespliter1.TotalNum = 0;
                        LabZhunQ.Content = 0;
                        LabZhengNu.Content = 0;
                        LabCuoNu.Content = 0;
                        labPaiM.Content = 0;
                        labDaBai.Content = 0;
                        YuceInfomation.Clear();
                        pagespliter1.Number = 0;

                        return;
                    }

                    // With no '@' the reply counts as empty, and the method returns before
                    // ItemsSource, Number and Location are updated.
                    string[] allnum = content.Split('@');
                    if (allnum.Length == 1)
                    {
                        YuceInfomation.Clear();
                        return;
                    }
                    else
                    {
                        YuceInfomation.Clear();
                        if (allnum.Length != 0)
                        {
                            for (int j = 0; j < allnum.Length; j++)
                            {
                                if (allnum[j] != "")
                                {
                                    // Splitting an item that was already split on '@' yields that
                                    // item alone, so this inner loop runs once per row.
                                    string[] num0 = allnum[j].Split('@');
                                    for (int k = 0; k < num0.Length; k++)
                                    {
                                        bulish = new BullishBearishInfoMation();

                                        if (num0[k] != "")
                                        {
                                            string[] num1 = num0[k].Split('|');
                                            // Row fields are 0 user ID, 1 date, 2 price, 3
                                            // direction, 5 code, 6 result and 7 close price; field
                                            // 4 is not read. D and Z pick the two direction icons,
                                            // and any other value leaves ImageSour1 unset.
                                            bulish.UserID = int.Parse(num1[0]);
                                            bulish.Date = num1[1];
                                            bulish.Statues = num1[3];
                                            if (bulish.Statues == "D")
                                            {
                                                Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/下.png", UriKind.RelativeOrAbsolute);
                                                bulish.ImageSour1 = new BitmapImage(uri);
                                            }
                                            else if (bulish.Statues == "Z")
                                            {
                                                Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/上.png", UriKind.RelativeOrAbsolute);
                                                bulish.ImageSour1 = new BitmapImage(uri);
                                            }

                                            bulish.Code = num1[5];
                                            // Name and price step are looked up in the gold market
                                            // for each row's own code, so price and close price
                                            // get that code's digit count.
                                            bulish.CodeName = plc.API.GetCodeChineseName(bulish.Code, plc.MARKET_TYPE.MARKET_TYPE_GOLD);
                                            bulish.Price = double.Parse(num1[2]).ToString(getxiaoshu(plc.API.GetFluctByCode(bulish.Code, plc.MARKET_TYPE.MARKET_TYPE_GOLD)));
                                            bulish.Result = num1[6];
                                            if (bulish.Result == "0")
                                            {
                                                Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/不准确.png", UriKind.RelativeOrAbsolute);
                                                bulish.ImageSour2 = new BitmapImage(uri);
                                            }
                                            else if (bulish.Result == "1")
                                            {
                                                Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/准确.png", UriKind.RelativeOrAbsolute);
                                                bulish.ImageSour2 = new BitmapImage(uri);
                                            }
                                            bulish.ClosePrice = double.Parse(num1[7]).ToString(getxiaoshu(plc.API.GetFluctByCode(bulish.Code, plc.MARKET_TYPE.MARKET_TYPE_GOLD)));
                                            YuceInfomation.Add(bulish);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Only row replies reach this point, so Location becomes 2 once history rows
                    // are shown.
                    YuDataZD.ItemsSource = YuceInfomation;
                    pagespliter1.Number = currentPage;
                    Location = 2;
                }
            });
        }




        /// <summary>
        /// 预测追踪返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // startAtYingJia is 1 only when the winners list was restored from a layout. Back then returns to
            // the winners list instead of the call list.
            if (startAtYingJia == 1)
            {
                // Flag changes with the view, so the winners splitter sends winners requests
                // again.
                flag = 3;
                YingJiaGridVisble();
                WindowTitle = "赢家榜";
            }
            else
            {
                // WindowTitle was replaced by the history view, so the call list's saved title is
                // restored.
                flag = 1;
                WindowTitle = title;
                KanZhangDieGridVisble();
            }

        }

        #endregion

        #region ---------预测追踪中添加为好友-------------
        /// <summary>
        /// 预测追踪中添加为好友
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddFriend_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the history header's button and takes the user from UserName rather than
            // from a grid row; it branches on the caption, and guests only get a login prompt.
            Button b = sender as Button;
            bool isLogout = false;
            if (plc.API.GetUsername() == "guest" || plc.API.GetUsername() == null)
            {
                isLogout = true;
                MessageBox.Show("请登录后进行操作", "提示");
                return;
            }
            if (b.Content.ToString() == "加为好友")
            {
                Util.Log("点击预测追踪中的加为好友 UserName:" + UserName);
                // UserName is "ID name" after userCallbak and a single token otherwise. Two tokens
                // send the second, and any other count sends the first, so "123 abc" and "abc"
                // both send abc.
                if (UserName.Split(' ').Length == 2)
                {
                    plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_ADDFRIEND, "KChat", new object[] { plc.API.GetUsername(), isLogout, UserName.Split(' ')[1] });
                }
                else
                {
                    plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_ADDFRIEND, "KChat", new object[] { plc.API.GetUsername(), isLogout, UserName.Split(' ')[0] });
                }
                // Only the caption changes to pending; the rows in the call-list and winners
                // collections keep their status.
                AddFriend.Content = "等待确认";
            }
            else if (b.Content.ToString() == "开始聊天")
            {
                Util.Log("点击预测追踪中的开始聊天的 UserName:" + UserName);
                // The user is picked from UserName the same way as for adding a friend.
                if (UserName.Split(' ').Length == 2)
                {
                    plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_CHAT, "KChat", new object[] { plc.API.GetUsername(), isLogout, UserName.Split(' ')[1] });
                }
                else
                {
                    plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_CHAT, "KChat", new object[] { plc.API.GetUsername(), isLogout, UserName.Split(' ')[0] });
                }
            }
        }
        #endregion

        #region -----------显示Scroll滚动条----------

        private bool NeedShowScrollBar()
        {
            // True when the content is taller than the visible area.
            if (scrollViewer.ExtentHeight > scrollViewer.ViewportHeight)
                return true;
            return false;
        }

        private void scrollViewer_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Recomputed on each mouse entry, so Tag holds 1 or 0 for the content size at the
            // moment of entry.
            if (NeedShowScrollBar())
                scrollViewer.Tag = 1;
            else
                scrollViewer.Tag = 0;
        }
        #endregion

        #region  --------在看涨看跌中切换赢家榜-----
        /// <summary>
        /// 点击切换到赢家榜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinPanel_Click(object sender, RoutedEventArgs e)
        {
            // Shows the winners view with fanhui and opens it with a count request; the "Total"
            // reply then pages under flag 3. startAtYingJia is left as it was.
            flag = 3;
            WindowTitle = "赢家榜";
            YingJiaGridVisble();
            plc.API.GetYingJiaInfo(1, 0, 0, YingJiaCallBackFunc);
        }

        /// <summary>
        /// 赢家榜返回数据
        /// </summary>
        /// <param name="content"></param>
        private void YingJiaCallBackFunc(string content)
        {
            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // Unlike the other count handlers, this one does not clear the rows or reset
                // Number before setting TotalNum.
                if (content.StartsWith("Total"))
                {
                    pagespliter2.TotalNum = int.Parse(content.Split(' ')[1]);
                    if (pagespliter2.TotalNum != 0)
                    {
                        pagespliter2.ShowPageFunction(0);
                    }

                }
                else
                {
                    // Same two-section layout as the call list: '^' separates the ranking rows
                    // from the user details.
                    string[] allnum = content.Split('^');

                    if (allnum.Length == 1)
                    {
                        YingJiafomation.Clear();
                        YingJiaList.Clear();
                    }
                    else
                    {
                        YingJiafomation.Clear();
                        YingJiaList.Clear();
                        if (allnum.Length != 0)
                        {
                            string[] num0 = allnum[0].Split('@');
                            for (int i = 0; i < num0.Length; i++)
                            {
                                bulish = new BullishBearishInfoMation();
                                if (num0[i] != "")
                                {
                                    string[] num1 = num0[i].Split('|');
                                    // Ranking fields 0 to 5 go to Ordernum, SureHistory, Num,
                                    // Totalcount, User and UserID, in that order.
                                    bulish.Ordernum = num1[0];
                                    bulish.SureHistory = num1[1];
                                    bulish.Num = num1[2];
                                    bulish.Totalcount = num1[3];
                                    bulish.User = num1[4];
                                    bulish.UserID = int.Parse(num1[5]);
                                    YingJiaList.Add(bulish);
                                }
                            }
                            // Details join on User exactly as in the call list, so an unmatched
                            // ranking row stays in YingJiaList but is not shown.
                            string[] num01 = allnum[1].Split('@');

                            foreach (BullishBearishInfoMation b in YingJiaList)
                            {

                                for (int i = 0; i < num01.Length; i++)
                                {

                                    if (num01[i] != "")
                                    {
                                        string[] num2 = num01[i].Split('|');

                                        if (b.User == num2[0])
                                        {
                                            b.UserName = num2[1];
                                            ImageSource imgSource = ChangeBitmapToImageSource(GetImageFromBase64(num2[2]));
                                            if (imgSource == null)
                                            {
                                                Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/online.png", UriKind.RelativeOrAbsolute);
                                                b.ImageSour = new BitmapImage(uri);
                                            }
                                            else
                                            {
                                                b.ImageSour = imgSource;
                                            }

                                            b.IsFriend = num2[3];
                                            if (b.IsFriend == "0")
                                            {
                                                b.IsFriendName = "加为好友";
                                            }
                                            else if (b.IsFriend == "1")
                                            {
                                                b.IsFriendName = "开始聊天";
                                            }
                                            else if (b.IsFriend == "2")
                                            {
                                                b.IsFriendName = "等待确认";
                                            }
                                            else if (b.IsFriend == "3")
                                            {
                                                b.IsFriendName = "";
                                            }
                                            else if (b.IsFriend == "4")
                                            {
                                                b.IsFriendName = "加为好友";
                                            }
                                            YingJiafomation.Add(b);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Location 3 is set only for row replies, not for the count reply.
                    YingJiaGrid.ItemsSource = YingJiafomation;
                    pagespliter2.Number = currentPage;
                    Location = 3;
                }
            });
        }

        #endregion

        #region --------赢家榜------------

        private void ZhuiZhong_Click(object sender, RoutedEventArgs e)
        {
            // Opens the history view for the selected winners row, with Back shown and flag 2 so
            // paging uses selectedRow's ID. YuceInfomation is cleared first, so a previous user's
            // rows are gone before the new requests go out.
            flag = 2;
            WindowTitle = "预测追踪";
            YuCeZhuiGridVisble();
            YuceInfomation.Clear();
            selectedRow = (BullishBearishInfoMation)YingJiaGrid.SelectedItem;
            if (selectedRow == null)
                return;
            UserName = selectedRow.User;
            Util.Log("赢家榜中预测追踪按钮 UserName:" + UserName);
            if (selectedRow != null)
            {
                plc.API.GetYuCeInfo("1", 0, 0, selectedRow.UserID.ToString(), YueceInfoCallBackFunc);
                Photos.Source = selectedRow.ImageSour;
                labName.Content = selectedRow.UserName;
                LabZhunQ.Content = selectedRow.SureHistory;
                // Same status handling as YueCe_Click, except that AddFriend.Tag is not updated
                // here.
                if (selectedRow.IsFriend == "0")
                {
                    AddFriend.Content = "加为好友";
                    AddFriend.Visibility = Visibility.Visible;
                }
                else if (selectedRow.IsFriend == "1")
                {
                    AddFriend.Content = "开始聊天";
                    AddFriend.Visibility = Visibility.Visible;
                }
                else if (selectedRow.IsFriend == "2")
                {
                    AddFriend.Content = "等待确认";
                    AddFriend.Visibility = Visibility.Visible;
                }
                else if (selectedRow.IsFriend == "3")
                {
                    AddFriend.Visibility = Visibility.Collapsed;
                }
                else if (selectedRow.IsFriend == "4")
                {
                    AddFriend.Content = "加为好友";
                    AddFriend.Visibility = Visibility.Visible;
                }
                plc.API.GetYuCeInfo("2", 0, 0, selectedRow.UserID.ToString(), YueceInfoCallBackFunc);
            }
        }

        private void fanhui_click(object sender, RoutedEventArgs e)
        {
            // Returns to the call list, restoring flag 1 and the saved title; the call list's rows
            // and live subscription are unchanged.
            flag = 1;
            WindowTitle = title;
            KanZhangDieGridVisble();
        }

        private void friend1_Click(object sender, RoutedEventArgs e)
        {
            // Winners counterpart of friend_Click: it reads YingJiaGrid's selection and, on adding
            // a friend, rebuilds YingJiafomation from YingJiaList with that user's rows marked
            // pending.
            Button b = sender as Button;
            bool isLogout = false;
            if (plc.API.GetUsername() == "guest" || plc.API.GetUsername() == null)
            {
                isLogout = true;
                MessageBox.Show("请登录后进行操作", "提示");
                return;
            }
            selectedRow = (BullishBearishInfoMation)YingJiaGrid.SelectedItem;
            if (b.Content.ToString() == "加为好友")
            {
                YingJiafomation.Clear();
                plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_ADDFRIEND, "KChat", new object[] { plc.API.GetUsername(), isLogout, selectedRow.User });

                foreach (BullishBearishInfoMation bb in YingJiaList)
                {
                    if (bb.UserID == selectedRow.UserID)
                    {
                        bb.IsFriend = "2";
                        bb.IsFriendName = "等待确认";
                    }
                    YingJiafomation.Add(bb);
                }
            }
            else if (b.Content.ToString() == "开始聊天")
            {
                plc.API.NotifySpecificLoadedPlugin((int)PLUG_ACTION.PLUG_ACTION_KANZD_CHAT, "KChat", new object[] { plc.API.GetUsername(), isLogout, selectedRow.User });
            }
        }
        #endregion


        #region ---------看涨看跌切换赢家榜----------
        private void YingJiaPic_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // WinPanel_Click does not use its arguments, so nulls are passed.
            WinPanel_Click(null, null);
        }
        #endregion
        #region ---------预测追踪---------
        public void setYuCe(object[] arg)
        {
            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // Opens the history view without Back, for a user given from outside the grids;
                // LoadLayout passes its saved userId this way. Flag 5 makes paging key by yuCeUser
                // and report to yuInfoCallbak.
                WindowTitle = "预测追踪";
                flag = 5;
                YuCeZhuiGridVisbleNoBack();
                // Only the first space-separated token of arg[1] is used, so a saved "123 abc"
                // yields 123.
                yuCeName = (arg[1] as string).Split(' ')[0];
                // arg[2] equal to "1" means the name must first be resolved to an ID through
                // userCallbak. Any other value, such as the " " that LoadLayout passes, queries by
                // the name directly with types 6 and 2.
                if (( arg[2] as string) == "1")
                    plc.API.GetUserID(yuCeName, userCallbak);
                else
                {
                    yuCeUser = yuCeName;
                    plc.API.GetYuCeInfo("6", 0, 0, yuCeName, yuInfoCallbak);
                    plc.API.GetYuCeInfo("2", 0, 0, yuCeName, yuInfoCallbak);
                    // UserName becomes the single token, which AddFriend_Click sends as is and
                    // SaveLayout writes back.
                    UserName = yuCeName;
                    Util.Log("从默认布局中读取的username ：" + UserName);
                }
            });
        }

        private void userCallbak(string content)
        {
            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // A "U " reply carries the resolved ID. yuCeUser keeps it so that paging under flag 5
                // queries by ID.
                if (content.StartsWith("U "))
                {

                    // Both requests are keyed by the resolved ID, and the first also carries the
                    // name after its type 6. Replies that do not start with "U " are ignored.
                    yuCeUser = content.Split(' ')[1];
                    plc.API.GetYuCeInfo("6 " + yuCeName, 0, 0, yuCeUser, yuInfoCallbak);
                    plc.API.GetYuCeInfo("2", 0, 0, yuCeUser, yuInfoCallbak);
                    // Stored as "ID name" so that AddFriend_Click takes the name part and a later
                    // LoadLayout reads back the ID as the first token.
                    UserName = yuCeUser + " " + yuCeName;
                    Util.Log("从赢聊中拿到的username ：" + UserName);

                }
            });
        }
        private void yuInfoCallbak(string content)
        {
            if (Application.Current == null)
                return;
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // Handles the same reply shapes as YueceInfoCallBackFunc, plus a "yuce " reply
                // that also fills the avatar, display name and friend button.
                if (content.StartsWith("P "))
                {
                    string num = content.Split(' ')[1];
                    string[] num1 = num.Split('|');
                    LabZhunQ.Content = num1[0];
                    if (num1[0] == "非数字")
                    {
                        LabZhunQ.Content = "0";
                    }
                    LabZhengNu.Content = num1[1];
                    LabCuoNu.Content = num1[2];
                    labPaiM.Content = num1[3];
                    labDaBai.Content = num1[4] + "%";
                    if (num1[4] == "非数字")
                    {
                        labDaBai.Content = "0";
                    }
                }
                else if (content.StartsWith("Total "))
                {
                    pagespliter1.TotalNum = 0;
                    YuceInfomation.Clear();
                    pagespliter1.Number = 0;
                    // The page 0 request issued next goes out under flag 5, keyed by yuCeUser.
                    pagespliter1.TotalNum = int.Parse(content.Split(' ')[1]);
                    if (pagespliter1.TotalNum != 0)
                    {
                        pagespliter1.ShowPageFunction(0);
                    }

                }
                else
                {
                    if (content.Contains("查询出错"))
                    {
                        pagespliter1.TotalNum = 0;
                        LabZhunQ.Content = 0;
                        LabZhengNu.Content = 0;
                        LabCuoNu.Content = 0;
                        labPaiM.Content = 0;
                        labDaBai.Content = 0;
                        YuceInfomation.Clear();
                        pagespliter1.Number = 0;

                        return;
                    }
                    // Fields 0 to 4 are the same stats as in a "P " reply. Field 5 is the display
                    // name, 6 a base64 avatar and 7 the friend status, which maps to AddFriend's
                    // Tag and caption as in YueCe_Click. This reply does not change Location.
                    if (content.StartsWith("yuce "))
                    {
                        string num = content.Split(' ')[1];
                        string[] num1 = num.Split('|');
                        LabZhunQ.Content = num1[0];
                        if (num1[0] == "非数字")
                        {
                            LabZhunQ.Content = "0";
                        }
                        LabZhengNu.Content = num1[1];
                        LabCuoNu.Content = num1[2];
                        labPaiM.Content = num1[3];
                        labDaBai.Content = num1[4] + "%";
                        if (num1[4] == "非数字")
                        {
                            labDaBai.Content = "0";
                        }

                        if (num1[6] != "")
                        {
                            // A non-empty avatar is decoded through both helpers; an empty field
                            // uses the packaged online image.
                            Photos.Source = ChangeBitmapToImageSource(GetImageFromBase64(num1[6]));
                        }
                        else
                        {
                            Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/online.png", UriKind.RelativeOrAbsolute);
                            Photos.Source = new BitmapImage(uri);
                        }

                        labName.Content = num1[5];
                        if (num1[7] == "0")
                        {
                            AddFriend.Tag = "0";
                            AddFriend.Content = "加为好友";
                            AddFriend.Visibility = Visibility.Visible;
                        }
                        else if (num1[7] == "1")
                        {
                            AddFriend.Tag = "1";
                            AddFriend.Content = "开始聊天";
                            AddFriend.Visibility = Visibility.Visible;
                        }
                        else if (num1[7] == "2")
                        {
                            AddFriend.Tag = "2";
                            AddFriend.Content = "等待确认";
                            AddFriend.Visibility = Visibility.Visible;
                        }
                        else if (num1[7] == "3")
                        {
                            AddFriend.Tag = "3";
                            AddFriend.Visibility = Visibility.Collapsed;
                        }
                        else if (num1[7] == "4")
                        {
                            AddFriend.Tag = "4";
                            AddFriend.Content = "加为好友";
                            AddFriend.Visibility = Visibility.Visible;
                        }


                    }
                    else
                    {

                        // History rows parse exactly as in YueceInfoCallBackFunc, with the same
                        // single pass per '@' item.
                        string[] allnum = content.Split('@');

                        if (allnum.Length == 1)
                        {
                            YuceInfomation.Clear();
                            return;
                        }
                        else
                        {
                            YuceInfomation.Clear();
                            if (allnum.Length != 0)
                            {
                                for (int j = 0; j < allnum.Length; j++)
                                {

                                    if (allnum[j] != "")
                                    {
                                        string[] num0 = allnum[j].Split('@');
                                        for (int k = 0; k < num0.Length; k++)
                                        {
                                            bulish = new BullishBearishInfoMation();

                                            if (num0[k] != "")
                                            {
                                                string[] num1 = num0[k].Split('|');
                                                bulish.UserID = int.Parse(num1[0]);
                                                bulish.Date = num1[1];
                                                bulish.Statues = num1[3];
                                                if (bulish.Statues == "D")
                                                {
                                                    Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/下.png", UriKind.RelativeOrAbsolute);
                                                    bulish.ImageSour1 = new BitmapImage(uri);
                                                }
                                                else if (bulish.Statues == "Z")
                                                {
                                                    Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/上.png", UriKind.RelativeOrAbsolute);
                                                    bulish.ImageSour1 = new BitmapImage(uri);
                                                }

                                                bulish.Code = num1[5];
                                                plc.API.GetCodeInfo(bulish.Code, plc.MARKET_TYPE.MARKET_TYPE_GOLD);
                                                bulish.CodeName = plc.API.GetCodeChineseName(bulish.Code, plc.MARKET_TYPE.MARKET_TYPE_GOLD);
                                                bulish.Price = double.Parse(num1[2]).ToString(getxiaoshu(plc.API.GetFluctByCode(bulish.Code, plc.MARKET_TYPE.MARKET_TYPE_GOLD)));
                                                bulish.Result = num1[6];
                                                if (bulish.Result == "0")
                                                {
                                                    Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/不准确.png", UriKind.RelativeOrAbsolute);
                                                    bulish.ImageSour2 = new BitmapImage(uri);
                                                }
                                                else if (bulish.Result == "1")
                                                {
                                                    Uri uri = new Uri(@"pack://application:,,,/BullishBearish;component/Image/准确.png", UriKind.RelativeOrAbsolute);
                                                    bulish.ImageSour2 = new BitmapImage(uri);
                                                }
                                                bulish.ClosePrice = double.Parse(num1[7]).ToString(getxiaoshu(plc.API.GetFluctByCode(bulish.Code, plc.MARKET_TYPE.MARKET_TYPE_GOLD)));
                                                YuceInfomation.Add(bulish);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Location becomes 2 only after history rows, so SaveLayout then stores
                        // UserName.
                        YuDataZD.ItemsSource = YuceInfomation;
                        pagespliter1.Number = currentPage;
                        Location = 2;
                    }
                }
            });
        }

        #endregion

        #region --------保存布局-------
        public override void SaveLayout(XmlWriter storeWriter)
        {
            // Writes one CodeInfo element whose attributes tell LoadLayout which view to restore.
            // The view is chosen by Location, that is, the one that last received rows, which may
            // differ from the one now visible.
            if (storeWriter == null)
                return;
            if (Location == 1)
            {
                // Call list: code, market as the enum's integer and IsKanZD as bool text ("True"
                // or "False"). Nothing is written if no code has been set.
                if (currentCodeInfo != null)
                {
                    storeWriter.WriteStartElement("CodeInfo");
                    storeWriter.WriteAttributeString("code", currentCodeInfo.Code);
                    storeWriter.WriteAttributeString("market", ((int)currentCodeInfo.UpperMarket.MarketType).ToString());
                    storeWriter.WriteAttributeString("IsKanZD", isKZD.ToString());
                    storeWriter.WriteEndElement();
                }
            }
            else if (Location == 2)
            {
                storeWriter.WriteStartElement("CodeInfo");
                // UserName is stored under userId whether it is a bare name or "ID name"; setYuCe
                // later keeps its first token.
                storeWriter.WriteAttributeString("userId", UserName);
                storeWriter.WriteEndElement();
            }
            else if (Location == 3)
            {
                storeWriter.WriteStartElement("CodeInfo");
                // LoadLayout checks only that this attribute is present; its value is not read.
                storeWriter.WriteAttributeString("YingJia", "yingjia");
                storeWriter.WriteEndElement();
            }
        }
        #endregion

        #region --------加载布局--------
        public override void LoadLayout(XmlElement documentContentElement)
        {
            // Scans the children for CodeInfo elements, compared case-insensitively, and restores
            // the view each one names through the same entry points the panel itself uses.
            if (documentContentElement == null)
                return;
            foreach (XmlElement node in documentContentElement.ChildNodes)
            {
                if (node.Name.ToLower().Equals("codeinfo"))
                {
                    if (node.HasAttribute("code") && node.HasAttribute("market"))
                    {
                        string code = node.Attributes["code"].Value;
                        string market = node.Attributes["market"].Value;
                        string iskzd = node.Attributes["IsKanZD"].Value;
                        bool iskanzd = false;
                        // bool.ToString writes "True", which this lowercase comparison accepts;
                        // any other text restores the falling list.
                        if (iskzd.ToLower() == "true")
                        {
                            iskanzd = true;
                        }
                        else
                        {
                            iskanzd = false;
                        }
                        // The market was saved as the enum's integer and is cast back before the
                        // code is looked up.
                        plc.CodeInfo ci = plc.API.GetCodeInfo(code, (plc.MARKET_TYPE)int.Parse(market));
                        SetCodeInfo(ci, iskanzd);
                        // A restored call list ends the scan. The history and winners branches
                        // keep looping, so a later element could switch the view again.
                        break;
                    }
                    else if (node.HasAttribute("userId"))
                    {
                        string userID = node.Attributes["userId"].Value;
                        // The " " third argument makes setYuCe query by the saved value directly
                        // instead of resolving an ID first.
                        setYuCe(new object[] { " ", userID, " " });
                    }
                    else if (node.HasAttribute("YingJia"))
                    {
                        // The NoBack variant is used together with startAtYingJia = 1: no call
                        // list stands behind this view, so Back in the history view returns to the
                        // winners list.
                        YingJiaGridVisbleNoBack();
                        startAtYingJia = 1;
                        flag = 3;
                        WindowTitle = "赢家榜";
                        plc.API.GetYingJiaInfo(1, 0, 0, YingJiaCallBackFunc);
                    }

                }
            }
        }
        #endregion

        private void PluginUC_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
       
    }
}
