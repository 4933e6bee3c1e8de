// Stand-in of the host's API (stubs/plc): only the members that the plug-in calls. It also stands
// in for the prediction server behind the host, answering from HostData.txt and the call's
// arguments on a thread-pool thread, as a network reply comes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace plc
{
    public static class API
    {
        #region ----------数据----------

        class Member
        {
            public int ID;
            public string Login;
            public string Display;
            public string Friend;
            public string Avatar;
            public int Correct;
            public int Judged;
            public int Predictions;

            /// <summary>
            /// 正确次数除以已判定次数，没有判定过的为非数字
            /// </summary>
            public double Accuracy
            {
                get
                {
                    return (double)Correct / Judged;
                }
            }
        }

        class Prediction
        {
            public Member Member;
            public string Date;
            public string Code;
            public MARKET_TYPE Market;
            public string Direction;
            public string Price;
            public string Result;
            public string Close;
        }

        static readonly CultureInfo zh = new CultureInfo("zh-CN");
        static string login = "guest";
        static List<CodeInfo> codes = new List<CodeInfo>();
        static List<Member> members = new List<Member>();
        static List<Prediction> predictions = new List<Prediction>();

        static API()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(API).Assembly.Location), "HostData.txt");
            foreach (string line in File.ReadAllLines(file))
            {
                string[] f = line.Split('|');
                if (f[0] == "login")
                {
                    login = f[1];
                }
                else if (f[0] == "code")
                {
                    codes.Add(new CodeInfo
                    {
                        Code = f[1],
                        UpperMarket = new MarketInfo { MarketType = (MARKET_TYPE)Enum.Parse(typeof(MARKET_TYPE), f[2]) },
                        Name = f[3],
                        Fluct = decimal.Parse(f[4], CultureInfo.InvariantCulture),
                        Quote = new RealData
                        {
                            newprice = double.Parse(f[5], CultureInfo.InvariantCulture),
                            prevClose = double.Parse(f[6], CultureInfo.InvariantCulture),
                            prevSettlementPrice = double.Parse(f[7], CultureInfo.InvariantCulture)
                        }
                    });
                }
                else if (f[0] == "user")
                {
                    members.Add(new Member { ID = int.Parse(f[1]), Login = f[2], Display = f[3], Friend = f[4], Avatar = f[5] });
                }
                else if (f[0] == "predict")
                {
                    Member member = members.First(m => m.Login == f[1]);
                    predictions.Add(new Prediction
                    {
                        Member = member,
                        Date = f[2],
                        Code = f[3],
                        Market = (MARKET_TYPE)Enum.Parse(typeof(MARKET_TYPE), f[4]),
                        Direction = f[5],
                        Price = f[6],
                        Result = f[7],
                        Close = f[8]
                    });
                    member.Predictions++;
                    if (f[7] == "1" || f[7] == "0")
                    {
                        member.Judged++;
                    }
                    if (f[7] == "1")
                    {
                        member.Correct++;
                    }
                }
            }
            predictions = predictions.OrderByDescending(p => p.Date, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// 按准确率排名，从高到低，没有判定过的排在最后
        /// </summary>
        static List<Member> Ranking()
        {
            return members.OrderByDescending(m => m.Accuracy).ThenByDescending(m => m.Correct).ThenBy(m => m.ID).ToList();
        }

        /// <summary>
        /// accuracy|correct|wrong|rank|beaten percent
        /// </summary>
        static string Stats(Member member)
        {
            List<Member> others = members.Where(m => m != member).ToList();
            double beaten = others.Count(m => m.Accuracy < member.Accuracy) * 100.0 / others.Count;
            return member.Accuracy.ToString("P2", zh) + "|" + member.Correct + "|" + (member.Judged - member.Correct) + "|"
                + (Ranking().IndexOf(member) + 1) + "|" + beaten.ToString("0.00", zh);
        }

        /// <summary>
        /// user|display name|base64 avatar|friend status@, once for each user
        /// </summary>
        static string Profiles(IEnumerable<Member> users)
        {
            return string.Concat(users.Distinct().Select(m => m.Login + "|" + m.Display + "|" + m.Avatar + "|" + m.Friend + "@"));
        }

        static void Reply(Action<string> callback, string content)
        {
            ThreadPool.QueueUserWorkItem(delegate { callback(content); });
        }

        #endregion

        #region ----------看涨看跌与赢家榜----------

        /// <summary>
        /// type 2: "Total N" of the rising (isKZD) or falling calls on the instrument; otherwise page
        /// page of size of them, newest first, with the profiles of their users after '^'.
        /// </summary>
        public static void GetKanZhangDieInfo(int type, int size, int page, bool isKZD, CodeInfo codeInfo, Action<string> callback)
        {
            List<Prediction> calls = predictions.Where(p => p.Code == codeInfo.Code && p.Market == codeInfo.UpperMarket.MarketType
                && p.Direction == (isKZD ? "Z" : "D")).ToList();
            if (type == 2)
            {
                Reply(callback, "Total " + calls.Count);
                return;
            }
            calls = calls.Skip(page * size).Take(size).ToList();
            Reply(callback, string.Concat(calls.Select(p => p.Date + "|" + p.Price + "|" + p.Member.Accuracy.ToString("P2", zh) + "|"
                + p.Member.ID + "|" + p.Member.Login + "|" + p.Result + "@")) + "^" + Profiles(calls.Select(p => p.Member)));
        }

        /// <summary>
        /// type 1: "Total N" of the users with a judged prediction; otherwise page page of size of
        /// them by rank, with their profiles after '^'.
        /// </summary>
        public static void GetYingJiaInfo(int type, int size, int page, Action<string> callback)
        {
            List<Member> ranked = Ranking().Where(m => m.Judged > 0).ToList();
            if (type == 1)
            {
                Reply(callback, "Total " + ranked.Count);
                return;
            }
            List<Member> rows = ranked.Skip(page * size).Take(size).ToList();
            Reply(callback, string.Concat(rows.Select(m => (ranked.IndexOf(m) + 1) + "|" + m.Accuracy.ToString("P2", zh) + "|"
                + m.Correct + "|" + m.Predictions + "|" + m.Login + "|" + m.ID + "@")) + "^" + Profiles(rows));
        }

        #endregion

        #region ----------预测追踪----------

        /// <summary>
        /// user is an ID or a login name. type "1": statistics; "2": "Total N" of the user's
        /// predictions; "3": page page of size of them, newest first; "6" or "6 NAME": statistics
        /// with the profile. An unknown user gets "查询出错".
        /// </summary>
        public static void GetYuCeInfo(string type, int size, int page, string user, Action<string> callback)
        {
            Member member = members.FirstOrDefault(m => m.ID.ToString() == user || m.Login == user);
            if (member == null)
            {
                Reply(callback, "查询出错");
                return;
            }
            List<Prediction> own = predictions.Where(p => p.Member == member).ToList();
            switch (type.Split(' ')[0])
            {
                case "1":
                    Reply(callback, "P " + Stats(member));
                    break;
                case "2":
                    Reply(callback, "Total " + own.Count);
                    break;
                case "3":
                    Reply(callback, string.Concat(own.Skip(page * size).Take(size).Select(p => member.ID + "|" + p.Date + "|" + p.Price + "|"
                        + p.Direction + "|" + (int)p.Market + "|" + p.Code + "|" + p.Result + "|" + p.Close + "@")));
                    break;
                case "6":
                    Reply(callback, "yuce " + Stats(member) + "|" + member.Display + "|" + member.Avatar + "|" + member.Friend);
                    break;
            }
        }

        /// <summary>
        /// "U id" for a login or display name
        /// </summary>
        public static void GetUserID(string name, Action<string> callback)
        {
            Member member = members.FirstOrDefault(m => m.Login == name || m.Display == name);
            Reply(callback, member == null ? "查询出错" : "U " + member.ID);
        }

        #endregion

        #region ----------品种、用户与插件----------

        public static CodeInfo GetCodeInfo(string code, MARKET_TYPE market)
        {
            return codes.FirstOrDefault(c => c.Code == code && c.UpperMarket.MarketType == market);
        }

        public static string GetCodeChineseName(string code, MARKET_TYPE market)
        {
            CodeInfo codeInfo = GetCodeInfo(code, market);
            return codeInfo == null ? "" : codeInfo.Name;
        }

        public static decimal GetFluctByCode(string code, MARKET_TYPE market)
        {
            CodeInfo codeInfo = GetCodeInfo(code, market);
            return codeInfo == null ? 0 : codeInfo.Fluct;
        }

        /// <summary>
        /// Stand-in of sign-in: the user that the data names, "guest" where none is named.
        /// </summary>
        public static string GetUsername()
        {
            return login;
        }

        /// <summary>
        /// No other plug-in is loaded in the stand-in, so the request is only traced.
        /// </summary>
        public static void NotifySpecificLoadedPlugin(int action, string pluginName, object[] args)
        {
            Trace.WriteLine("NotifySpecificLoadedPlugin " + action + " " + pluginName + ": " + string.Join(", ", args));
        }

        #endregion
    }
}
