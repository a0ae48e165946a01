/*
 * Shows a fixed list of cities, grouped by their FavoriteToy label, and records the one the user
 * picks. The constructor sets up the system tray and a hidden progress indicator. Each Loaded
 * event rebuilds the city list with addcitys, groups it, binds it to LongList and hooks the
 * selection handler. A selection writes the city's Name and EName to static fields on App and to
 * isolated storage settings, calls cleareDB on a new Helper.Download, then leaves the page. The
 * page's shared state is _pugs, which is filled on Loaded and read through the grouping query, and
 * prog, which is created in the constructor and shown on selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;

namespace i团购
{
    public partial class City : PhoneApplicationPage
    {
        
        /// <summary>
        /// Sets up the page chrome once per instance. The tray stays visible but fully transparent,
        /// so page content shows through it, and its text is gray. The progress indicator is built
        /// hidden here and is only made visible by the selection handler, which relies on prog
        /// already being assigned.
        /// </summary>
        public City()
        {
            // InitializeComponent loads the XAML and creates named elements such as LongList. It
            // must run before anything touches LongList, which first happens in the Loaded
            // handler.
            InitializeComponent();
            SystemTray.SetIsVisible(this, true);
            SystemTray.SetOpacity(this, 0);
            SystemTray.SetForegroundColor(this, Colors.Gray);
            // The bar is indeterminate because the selection work reports no percentage. IsVisible
            // starts false, so nothing shows until a city is picked.
            prog = new ProgressIndicator();
            prog.IsVisible = false;
            prog.IsIndeterminate = true;
            prog.Text = "整理数据中...";
            // The indicator belongs to this page's tray. Later changes to prog.IsVisible show or
            // hide it without attaching it again.
            SystemTray.SetProgressIndicator(this, prog);
        }
        /// <summary>
        /// Flat list of every selectable city. Only addcitys fills it, and it is read only through
        /// the grouping query built in the Loaded handler. That query is deferred and reads this
        /// list whenever LongList enumerates it, so the list must keep its contents while the page
        /// is shown.
        /// </summary>
        private List<Pug> _pugs = new List<Pug>();
        /// <summary>
        /// Shared by the constructor, which creates and attaches it, and the selection handler,
        /// which makes it visible. After construction it is never null.
        /// </summary>
        ProgressIndicator prog;
        /// <summary>
        /// Can run more than once for one page instance, so each step here is written to give the
        /// same result on every run.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // addcitys appends to _pugs, so the list is emptied first and a second Loaded shows
            // each city once.
            _pugs.Clear();
            // After this call _pugs holds 285 entries in the order addcitys adds them. That order
            // decides both the order of the groups and the order of cities inside each group.
            addcitys();
            // GroupBy keeps keys in the order they first appear and items in insertion order. So
            // 直辖市 (4 cities, 北京 first) becomes the first group, 江苏省 the second with 12, and 湖北省,
            // added last, is the last of 28 groups. Keys are matched by exact string equality, so
            // a label spelled even slightly differently starts a separate group.
            var elements = from c in _pugs
                         group c by c.FavoriteToy into n
                         select new PublicGrouping<string, Pug>(n);
            // The query itself is bound rather than a copied list. Each element LongList receives
            // is a PublicGrouping built from one group whose key is the FavoriteToy string.
            LongList.ItemsSource = elements;
            // The handler is attached after ItemsSource is set, so binding the data cannot itself
            // trigger a city switch. It is detached first, so it runs once however often Loaded fires.
            LongList.SelectionChanged -= new SelectionChangedEventHandler(LongList_SelectionChanged);
            // Removing before adding works because delegates compare equal by target and method.
            // The handler attached on an earlier Loaded is found and removed even though a new
            // delegate object is created here.
            LongList.SelectionChanged += new SelectionChangedEventHandler(LongList_SelectionChanged);
        }
        /// <summary>
        /// Stores the chosen city in two places, runs cleareDB, then navigates away.
        /// SelectionChanged also fires when the selection becomes empty, and that case is ignored
        /// by the null check.
        /// </summary>
        private void LongList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LongList.SelectedItem != null)
            {
                // The direct cast expects the selected item to be a Pug. Any other item type
                // throws InvalidCastException here rather than producing null.
                Pug selectedCity = (Pug)LongList.SelectedItem;
                if (selectedCity != null)
                {
                    // Turned on before the settings writes and cleareDB. The page leaves right
                    // after this work.
                    prog.IsVisible = true;
                    // isolated storage settings
                    IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

                    // IsolatedStorageSettings.Add throws ArgumentException when the key already
                    // exists, so each key is removed before it is added again below. On the very
                    // first selection neither key exists, and both Contains checks are false.
                    if (settings.Contains("citystring"))
                    {
                        settings.Remove("citystring");
                    }
                    if (settings.Contains("citystringE"))
                    {
                        settings.Remove("citystringE");
                    }
                    // App.citystring and App.citystringE are static, so other pages can read the
                    // new city straight away without going through settings. They are set before
                    // the Add calls so memory and storage receive the same strings. A null Name or
                    // EName would throw NullReferenceException at ToString.
                    App.citystring = selectedCity.Name.ToString();
                    App.citystringE = selectedCity.EName.ToString();
                    // Worked case: selecting 大连 leaves citystring = 大连 and citystringE = dalian in
                    // both App and settings, replacing whatever city was stored before.
                    settings.Add("citystring", App.citystring);
                    settings.Add("citystringE", App.citystringE);

                    // A new Download helper is created for each selection. cleareDB runs after the
                    // new city is stored and before navigation, so it finishes before any other
                    // page is shown.
                    Helper.Download download = new Helper.Download();
                    download.cleareDB();
                    // CanGoBack is true when another page led here, and GoBack then returns to
                    // that page. When the back stack is empty, for example when this page was the
                    // first one shown, a new MainPage is opened instead.
                    if (this.NavigationService.CanGoBack)
                    {
                        this.NavigationService.GoBack();
                    }
                    else
                    {
                        this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                    }
                    
                }
            }
        }
        /// <summary>
        /// Builds the fixed catalogue of 285 cities in 28 FavoriteToy groups. It only appends, so
        /// calling it twice without clearing _pugs doubles every entry; the Loaded handler clears
        /// the list first. Name becomes App.citystring and EName becomes App.citystringE when a
        /// city is selected.
        /// </summary>
        public void addcitys()
        {
            // 直辖市 has four entries. It is the first key added, so it heads the grouped list.
            _pugs.Add(new Pug() { Name = "北京", EName = "beijing", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "直辖市" });
            _pugs.Add(new Pug() { Name = "上海", EName = "shanghai", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "直辖市" });
            _pugs.Add(new Pug() { Name = "天津", EName = "tianjin", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "直辖市" });
            _pugs.Add(new Pug() { Name = "重庆", EName = "chongqing", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "直辖市" });
            // 江苏省 has 12 entries, 南京 through 徐州, shown in this order. A later call with the same
            // label would still join this group, placed after these entries.
            _pugs.Add(new Pug() { Name = "南京", EName = "nanjing", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            // EName values are not unique in this list. suzhou is used here and again for 宿州 in
            // the 安徽省 group, so citystringE alone does not tell the two apart, while citystring
            // does.
            _pugs.Add(new Pug() { Name = "苏州", EName = "suzhou", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "无锡", EName = "wuxi", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "常州", EName = "changzhou", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "镇江", EName = "zhenjiang", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "南通", EName = "nantong", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            // taizhou is also the EName of 台州 in the 浙江省 group.
            _pugs.Add(new Pug() { Name = "泰州", EName = "taizhou", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "扬州", EName = "yangzhou", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "宿迁", EName = "suqian", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "连云港", EName = "lianyungang", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "淮安", EName = "huaian", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            _pugs.Add(new Pug() { Name = "徐州", EName = "xuzhou", Birthday = new DateTime(2008, 2, 17), FavoriteToy = "江苏省" });
            // 广东省 is the largest group, with 20 entries.
            _pugs.Add(new Pug() { Name = "广州", EName = "guangzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "深圳", EName = "shenzhen", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "湛江", EName = "zhanjiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "江门", EName = "jiangmen", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "佛山", EName = "foshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "汕头", EName = "shantou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "韶关", EName = "shaoguan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "中山", EName = "zhongshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "珠海", EName = "zhuhai", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "茂名", EName = "maoming", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "肇庆", EName = "zhaoqing", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "阳江", EName = "yangjiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "惠州", EName = "huizhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "揭阳", EName = "jieyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "清远", EName = "qingyuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "潮州", EName = "chaozhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "河源", EName = "heyuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "东莞", EName = "dongguan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "汕尾", EName = "shanwei", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            _pugs.Add(new Pug() { Name = "云浮", EName = "yunfu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广东省" });
            // 河北省 has 11 entries.
            _pugs.Add(new Pug() { Name = "石家庄", EName = "shijiazhuang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "保定", EName = "baoding", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "秦皇岛", EName = "qinhuangdao", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "唐山", EName = "tangshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "邯郸", EName = "handan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "邢台", EName = "xingtai", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "沧州", EName = "cangzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "承德", EName = "chengde", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "廊坊", EName = "langfang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "衡水", EName = "hengshui", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            _pugs.Add(new Pug() { Name = "张家口", EName = "zhangjiakou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河北省" });
            // 山西省 has 11 entries.
            _pugs.Add(new Pug() { Name = "太原", EName = "taiyuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "大同", EName = "datong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "阳泉", EName = "yangquan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "长治", EName = "changzhi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "临汾", EName = "linfen", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "晋中", EName = "jinzhong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "运城", EName = "yuncheng", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "晋城", EName = "jincheng", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "忻州", EName = "xinzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "朔州", EName = "shuozhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            _pugs.Add(new Pug() { Name = "吕梁", EName = "lvliang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山西省" });
            // 内蒙古 has 9 entries. Its label has no 省 suffix and is matched exactly as written, like
            // 西藏, 宁夏 and 新疆 below.
            _pugs.Add(new Pug() { Name = "呼和浩特", EName = "huhehaote", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "呼伦贝尔", EName = "hulunbeier", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "包头", EName = "baotou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "赤峰", EName = "chifeng", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "乌海", EName = "wuhai", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "通辽", EName = "tongliao", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "乌兰察布", EName = "wulanchabu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "巴彦淖尔", EName = "bayannaoer", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            _pugs.Add(new Pug() { Name = "鄂尔多斯", EName = "eerduosi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "内蒙古" });
            // 辽宁省 has 14 entries. Order inside a group is call order, so 盘锦 is listed before 沈阳
            // and 大连.
            _pugs.Add(new Pug() { Name = "盘锦", EName = "panjin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "鞍山", EName = "anshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "抚顺", EName = "fushun", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "本溪", EName = "benxi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "铁岭", EName = "tieling", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "锦州", EName = "jinzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "丹东", EName = "dandong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "辽阳", EName = "liaoyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "葫芦岛", EName = "huludao", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "阜新", EName = "fuxin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "朝阳", EName = "chaoyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "营口", EName = "yingkou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "沈阳", EName = "shenyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            _pugs.Add(new Pug() { Name = "大连", EName = "dalian", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "辽宁省" });
            // 吉林省 has 8 entries. Its first entry's Name, 吉林, differs from the group label, which
            // does not affect grouping.
            _pugs.Add(new Pug() { Name = "吉林", EName = "jilin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            _pugs.Add(new Pug() { Name = "长春", EName = "changchun", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            _pugs.Add(new Pug() { Name = "通化", EName = "tonghua", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            _pugs.Add(new Pug() { Name = "白城", EName = "baicheng", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            _pugs.Add(new Pug() { Name = "四平", EName = "siping", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            _pugs.Add(new Pug() { Name = "辽源", EName = "liaoyuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            _pugs.Add(new Pug() { Name = "松原", EName = "songyuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            _pugs.Add(new Pug() { Name = "白山", EName = "baishan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "吉林省" });
            // 黑龙江省 has 12 entries. yichun here is also the EName of 宜春 in 江西省.
            _pugs.Add(new Pug() { Name = "伊春", EName = "yichun", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "哈尔滨", EName = "haerbin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "牡丹江", EName = "mudanjiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "大庆", EName = "daqing", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "鸡西", EName = "jixi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "鹤岗", EName = "hegang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "绥化", EName = "suihua", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "双鸭山", EName = "shuangyashan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "七台河", EName = "qitaihe", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "佳木斯", EName = "jiamusi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "黑河", EName = "heihe", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            _pugs.Add(new Pug() { Name = "齐齐哈尔", EName = "qiqihaer", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "黑龙江省" });
            // 浙江省 has 11 entries.
            _pugs.Add(new Pug() { Name = "绍兴", EName = "shaoxing", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "杭州", EName = "hangzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "宁波", EName = "ningbo", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "温州", EName = "wenzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "湖州", EName = "huzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "嘉兴", EName = "jiaxing", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            // Same EName as 泰州 in 江苏省.
            _pugs.Add(new Pug() { Name = "台州", EName = "taizhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "金华", EName = "jinhua", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "舟山", EName = "zhoushan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "衢州", EName = "quzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            _pugs.Add(new Pug() { Name = "丽水", EName = "lishui", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "浙江省" });
            // 安徽省 has 16 entries.
            _pugs.Add(new Pug() { Name = "合肥", EName = "hefei", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "芜湖", EName = "wuhu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "亳州", EName = "bozhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "马鞍山", EName = "maanshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "池州", EName = "chizhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "淮南", EName = "huainan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "淮北", EName = "huaibei", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "阜阳", EName = "fuyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "巢湖", EName = "chaohu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "安庆", EName = "anqing", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            // suzhou repeats the EName of 苏州 in 江苏省. Only Name separates the two once stored.
            _pugs.Add(new Pug() { Name = "宿州", EName = "suzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "宣城", EName = "xuancheng", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "滁州", EName = "chuzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "黄山", EName = "huangshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "六安", EName = "luan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            _pugs.Add(new Pug() { Name = "铜陵", EName = "tongling", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "安徽省" });
            // 福建省 has 9 entries. fuzhou for 福州 is also used for 抚州 in 江西省.
            _pugs.Add(new Pug() { Name = "厦门", EName = "xiamen", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "福州", EName = "fuzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "泉州", EName = "quanzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "漳州", EName = "zhangzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "南平", EName = "nanping", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "三明", EName = "sanming", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "龙岩", EName = "longyan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "莆田", EName = "putian", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            _pugs.Add(new Pug() { Name = "宁德", EName = "ningde", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "福建省" });
            // 江西省 has 11 entries. It includes 抚州 (fuzhou) and 宜春 (yichun), whose ENames also occur
            // in other groups.
            _pugs.Add(new Pug() { Name = "南昌", EName = "nanchang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "赣州", EName = "ganzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "景德镇", EName = "jingdezhen", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "九江", EName = "jiujiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "萍乡", EName = "pingxiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "新余", EName = "xinyu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            // Same EName as 福州.
            _pugs.Add(new Pug() { Name = "抚州", EName = "fuzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            // Same EName as 伊春.
            _pugs.Add(new Pug() { Name = "宜春", EName = "yichun", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "上饶", EName = "shangrao", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "鹰潭", EName = "yingtan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            _pugs.Add(new Pug() { Name = "吉安", EName = "jian", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "江西省" });
            // 山东省 has 17 entries.
            _pugs.Add(new Pug() { Name = "济南", EName = "jinan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "青岛", EName = "qingdao", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "潍坊", EName = "weifang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "淄博", EName = "zibo", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "威海", EName = "weihai", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "枣庄", EName = "zaozhuang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "泰安", EName = "taian", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "临沂", EName = "linyi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "东营", EName = "dongying", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "济宁", EName = "jining", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "烟台", EName = "yantai", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "菏泽", EName = "heze", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "日照", EName = "rizhao", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "德州", EName = "dezhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "聊城", EName = "liaocheng", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "滨州", EName = "binzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            _pugs.Add(new Pug() { Name = "莱芜", EName = "laiwu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "山东省" });
            // 河南省 has 17 entries.
            _pugs.Add(new Pug() { Name = "郑州", EName = "zhengzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "洛阳", EName = "luoyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "焦作", EName = "jiaozuo", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "商丘", EName = "shangqiu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "信阳", EName = "xinyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "新乡", EName = "xinxiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "安阳", EName = "anyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "开封", EName = "kaifeng", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "漯河", EName = "luohe", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "南阳", EName = "nanyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "鹤壁", EName = "hebi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "平顶山", EName = "pingdingshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "濮阳", EName = "puyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "许昌", EName = "xuchang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "周口", EName = "zhoukou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "三门峡", EName = "sanmenxia", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            _pugs.Add(new Pug() { Name = "驻马店", EName = "zhumadian", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "河南省" });
            // 湖南省 has 13 entries.
            _pugs.Add(new Pug() { Name = "长沙", EName = "changsha", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "郴州", EName = "chenzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "娄底", EName = "loudi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "衡阳", EName = "hengyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "株洲", EName = "zhuzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "湘潭", EName = "xiangtan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "岳阳", EName = "yueyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "常德", EName = "changde", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "邵阳", EName = "shaoyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "益阳", EName = "yiyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "永州", EName = "yongzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "张家界", EName = "zhangjiajie", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            _pugs.Add(new Pug() { Name = "怀化", EName = "huaihua", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖南省" });
            // 广西省 has 14 entries. yulin for 玉林 is also used for 榆林 in 陕西省.
            _pugs.Add(new Pug() { Name = "桂林", EName = "guilin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "南宁", EName = "nanning", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "贺州", EName = "hezhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "柳州", EName = "liuzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "梧州", EName = "wuzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "北海", EName = "beihai", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "玉林", EName = "yulin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "钦州", EName = "qinzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "百色", EName = "baise", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "防城港", EName = "fangchenggang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "贵港", EName = "guigang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "河池", EName = "hechi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "崇左", EName = "chongzuo", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            _pugs.Add(new Pug() { Name = "来宾", EName = "laibin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "广西省" });
            // 海南省 has 2 entries.
            _pugs.Add(new Pug() { Name = "海口", EName = "haikou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "海南省" });
            _pugs.Add(new Pug() { Name = "三亚", EName = "sanya", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "海南省" });
            // 四川省 has 18 entries, the second largest group after 广东省.
            _pugs.Add(new Pug() { Name = "成都", EName = "chengdu", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "乐山", EName = "leshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "雅安", EName = "yaan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "广安", EName = "guangan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "南充", EName = "nanchong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "自贡", EName = "zigong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "泸州", EName = "luzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "内江", EName = "neijiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "宜宾", EName = "yibin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "广元", EName = "guangyuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "达州", EName = "dazhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "资阳", EName = "ziyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "绵阳", EName = "mianyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "眉山", EName = "meishan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "巴中", EName = "bazhong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "攀枝花", EName = "panzhihua", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "遂宁", EName = "suining", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            _pugs.Add(new Pug() { Name = "德阳", EName = "deyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "四川省" });
            // 贵州省 has 4 entries.
            _pugs.Add(new Pug() { Name = "贵阳", EName = "guiyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "贵州省" });
            _pugs.Add(new Pug() { Name = "安顺", EName = "anshun", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "贵州省" });
            _pugs.Add(new Pug() { Name = "遵义", EName = "zunyi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "贵州省" });
            _pugs.Add(new Pug() { Name = "六盘水", EName = "liupanshui", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "贵州省" });
            // 云南省 has 8 entries.
            _pugs.Add(new Pug() { Name = "昆明", EName = "kunming", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            _pugs.Add(new Pug() { Name = "玉溪", EName = "yuxi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            _pugs.Add(new Pug() { Name = "大理", EName = "dali", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            _pugs.Add(new Pug() { Name = "曲靖", EName = "qujing", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            _pugs.Add(new Pug() { Name = "昭通", EName = "zhaotong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            _pugs.Add(new Pug() { Name = "保山", EName = "baoshan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            _pugs.Add(new Pug() { Name = "丽江", EName = "lijiang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            _pugs.Add(new Pug() { Name = "临沧", EName = "lincang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "云南省" });
            // 西藏 has 2 entries.
            _pugs.Add(new Pug() { Name = "拉萨", EName = "lasa", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "西藏" });
            _pugs.Add(new Pug() { Name = "阿里", EName = "ali", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "西藏" });
            // 陕西省 has 10 entries.
            _pugs.Add(new Pug() { Name = "西安", EName = "xian", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "咸阳", EName = "xianyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            // Same EName as 玉林.
            _pugs.Add(new Pug() { Name = "榆林", EName = "yulin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "宝鸡", EName = "baoji", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "铜川", EName = "tongchuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "渭南", EName = "weinan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "汉中", EName = "hanzhong", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "安康", EName = "ankang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "商洛", EName = "shangluo", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            _pugs.Add(new Pug() { Name = "延安", EName = "yanan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "陕西省" });
            // 甘肃省 has 12 entries.
            _pugs.Add(new Pug() { Name = "兰州", EName = "lanzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "白银", EName = "baiyin", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "武威", EName = "wuwei", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "金昌", EName = "jinchang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "平凉", EName = "pingliang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "张掖", EName = "zhangye", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "嘉峪关", EName = "jiayuguan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "酒泉", EName = "jiuquan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "庆阳", EName = "qingyang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "定西", EName = "dingxi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "陇南", EName = "longnan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            _pugs.Add(new Pug() { Name = "天水", EName = "tianshui", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "甘肃省" });
            // 青海省 has a single entry. A one-item group still becomes its own group in the query.
            _pugs.Add(new Pug() { Name = "西宁", EName = "xining", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "青海省" });
            // 宁夏 has 5 entries.
            _pugs.Add(new Pug() { Name = "银川", EName = "yinchuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "宁夏" });
            _pugs.Add(new Pug() { Name = "固原", EName = "guyuan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "宁夏" });
            _pugs.Add(new Pug() { Name = "青铜峡", EName = "qingtongxia", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "宁夏" });
            _pugs.Add(new Pug() { Name = "石嘴山", EName = "shizuishan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "宁夏" });
            _pugs.Add(new Pug() { Name = "中卫", EName = "zhongwei", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "宁夏" });
            // 新疆 has 2 entries.
            _pugs.Add(new Pug() { Name = "乌鲁木齐", EName = "wulumuqi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "新疆" });
            _pugs.Add(new Pug() { Name = "克拉玛依", EName = "kelamayi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "新疆" });
            // 湖北省 has 12 entries and is added last, so it becomes the last group. Moving this
            // block earlier in the method moves the whole group earlier in the list.
            _pugs.Add(new Pug() { Name = "武汉", EName = "wuhan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "荆门", EName = "jingmen", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "咸宁", EName = "xianning", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "襄樊", EName = "xiangfan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "荆州", EName = "jingzhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "黄石", EName = "huangshi", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "宜昌", EName = "yichang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "随州", EName = "suizhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "鄂州", EName = "ezhou", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "孝感", EName = "xiaogan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            _pugs.Add(new Pug() { Name = "黄冈", EName = "huanggang", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
            // Final entry. When the method returns, _pugs holds 285 items, 16 added before 广东省 and
            // 12 in this last group.
            _pugs.Add(new Pug() { Name = "十堰", EName = "shiyan", Birthday = new DateTime(2008, 3, 17), FavoriteToy = "湖北省" });
        }
    }
}
