using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;

namespace Helper
{
    /// <summary>
    /// 提供特定于应用程序的 ViewModel 属性。
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
#region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

#endregion

        public MainViewModel()
        {
        }

        /// <summary>
        /// 应用程序页使用的示例 ViewModel 属性；
        /// 在本模板中返回字符串。
        /// 更改此属性以试验
        /// 您的应用程序。否则将其更改为几百个“MainViewModel”
        /// 属性。
        /// </summary>
        public string SampleProperty
        {
            get
            {   
                return _sampleProperty;
            }

            set
            {
                // The event is raised only on a real change, so assigning the current value again
                // notifies no one.
                if (value != _sampleProperty)
                {
                    _sampleProperty = value;
                    NotifyPropertyChanged("SampleProperty");
                }
            }
        }

        private string _sampleProperty = "Sample Runtime Property Value";


#region 数据绑定
        /// <summary>
        /// 从数据库加载站点列表，为空时写入默认站点。
        /// </summary>
        public ObservableCollection<ItemViewModel> LoadData()
        {
            // 创建数据库上下文
            ObservableCollection<ItemViewModel> re = null;
            using ToDoDataContext toDoDB = new ToDoDataContext(ToDoDataContext.DBConnectionString);

            // The identity Select only builds a query. It runs when the ObservableCollection
            // constructor on the next line enumerates it, and that must happen while the context
            // is still open.
            IQueryable<ItemViewModel> toDoItemsInDB = toDoDB.SiteListDB.Select(item => item);
            // The using declaration above keeps the context alive until the method returns, so
            // both this enumeration and the seeding SubmitChanges below run on the same context.
            re = new ObservableCollection<ItemViewModel>(toDoItemsInDB);

            // Both settings are read on every call, even when the table already has rows and the
            // values go unused. The indexer throws if a key is absent, and "as string" turns a
            // non-string value into null, which concatenates as an empty city part.
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            string mCityStr = settings["citystring"] as string;
            string mCityStrE = settings["citystringE"] as string;



            // Seeding happens only on an empty table, so the city codes are fixed into the stored
            // URLs at that moment. If citystringE later changes, the fourth entry in the database
            // still ends with "city=" followed by the old value.
            if (re.Count < 1)
            {
                re.Clear();
                re.Add(new ItemViewModel() { LineOne = "拉手网", LineTwo = "http://open.client.lashou.com/api/detail/city/" + mCityStr });
                re.Add(new ItemViewModel() { LineOne = "团宝网", LineTwo = "http://p5.groupon.cn/xml/city/cityproduct/hao123/" });
                re.Add(new ItemViewModel() { LineOne = "嘀嗒团", LineTwo = " http://didatuan.com/api/baidu.php" });
                re.Add(new ItemViewModel() { LineOne = "糯米网", LineTwo = "http://www.nuomi.com/api/dailydeal?city=" + mCityStrE });
                re.Add(new ItemViewModel() { LineOne = "米奇网", LineTwo = "http://www.miqi.cn/help/lab.api.hao123.php" });
                re.Add(new ItemViewModel() { LineOne = "爱帮团", LineTwo = "http://tuan.aibang.com/api/digest" });
                re.Add(new ItemViewModel() { LineOne = "好特会", LineTwo = "http://www.haotehui.com/data/xml?from=api&format=standard" });
                re.Add(new ItemViewModel() { LineOne = "窝窝团", LineTwo = "http://www.55tuan.com/api.xml?city=" + mCityStrE });
                re.Add(new ItemViewModel() { LineOne = "G团网", LineTwo = "http://all.gtuan.com/api/" });
                re.Add(new ItemViewModel() { LineOne = "四月天", LineTwo = "http://360shi.com/api/baidu.php" });
                re.Add(new ItemViewModel() { LineOne = "现在团", LineTwo = "http://www.xianzaituan.com/xianzaituan/apihao123.xml" });
                re.Add(new ItemViewModel() { LineOne = "聚齐网", LineTwo = "http://www.juqi.com/api/newHao123API.aspx" });
                re.Add(new ItemViewModel() { LineOne = "阿丫团", LineTwo = "http://api.ayatuan.com/api/hao123/apihao123.xml" });
                re.Add(new ItemViewModel() { LineOne = "麦兜团", LineTwo = "http://www.maidoutuan.com/apibaidu.action?t=nav&v=baidu" });
                re.Add(new ItemViewModel() { LineOne = "团购王", LineTwo = "http://www.go.cn/api/hao123.php" });
                re.Add(new ItemViewModel() { LineOne = "猛买网", LineTwo = "http://www.mengmai.com/api/baidu.php" });
                re.Add(new ItemViewModel() { LineOne = "新团网", LineTwo = "http://www.361tuan.com/api/baidu.action" });
                re.Add(new ItemViewModel() { LineOne = "喜团网", LineTwo = "http://www.xituan.com/help/tuan.php" });
                re.Add(new ItemViewModel() { LineOne = "团委会", LineTwo = "http://www.tuanweihui.com/api/twh_baidu.php" });
                re.Add(new ItemViewModel() { LineOne = "一起呀", LineTwo = "http://www.17ya.com/openapi/todayhao123" });
                re.Add(new ItemViewModel() { LineOne = "品质团", LineTwo = "http://www.pztuan.com/api.aspx?key=baidu" });
                re.Add(new ItemViewModel() { LineOne = "爽团", LineTwo = " http://shuangtuan.com/api/v1/api" });
                re.Add(new ItemViewModel() { LineOne = "满座", LineTwo = "http://api.manzuo.com/common.xml" });
                re.Add(new ItemViewModel() { LineOne = "赛团", LineTwo = "http://www.saituan.com/api/public.php" });
                re.Add(new ItemViewModel() { LineOne = "粉团", LineTwo = "http://www.fentuan.com/api/baidu.php" });
                re.Add(new ItemViewModel() { LineOne = "鞋团", LineTwo = "http://www.xietuan.com/api/api.php" });
                re.Add(new ItemViewModel() { LineOne = "58团购", LineTwo = "http://open.t.58.com/api/products" });
                re.Add(new ItemViewModel() { LineOne = "24券", LineTwo = "http://api.24quan.com/api/alliance.php" });
                re.Add(new ItemViewModel() { LineOne = "F团", LineTwo = "http://newapi.ftuan.com/api/v2.aspx?city=" + mCityStrE });
                // This is the only seeded entry that sets LineThree.
                re.Add(new ItemViewModel() { LineOne = "珍惜团购", LineTwo = "http://www.zhenxi.com/feed/openapi", LineThree = "zhenxi" });
                re.Add(new ItemViewModel() { LineOne = "蚂蚁集结号", LineTwo = "http://www.onezona.com/api/baidu.php" });
                re.Add(new ItemViewModel() { LineOne = "大众点评团", LineTwo = "http://t.dianping.com/api.xml" });
                re.Add(new ItemViewModel() { LineOne = "第一团购网", LineTwo = "http://www.tuan001.com/hao123.xml" });
                re.Add(new ItemViewModel() { LineOne = "票网-团票", LineTwo = "http://tuan.piao.com/api/hao123.php" });
                // The final "全部" entry is stored like the others, but
                // Helper.LoadSiteListtoDownload skips it by this exact name, so renaming it here
                // would turn it into a download target.
                re.Add(new ItemViewModel() { LineOne = "全部", LineTwo = "http://www.mengmai.com/api/baidu.php" });

                // The inserted objects are the same instances held in re, so after SubmitChanges
                // the caller receives the stored entries themselves rather than a fresh query
                // result.
                toDoDB.SiteListDB.InsertAllOnSubmit(re);
                toDoDB.SubmitChanges();
                
            }

            // Returns the queried rows when any exist, otherwise the 35 seeded entries.
            return re;
        }
        #endregion
    }
}
