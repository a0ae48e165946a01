/*
 * Builds the list of sites to download from the stored site entries. It calls
 * MainViewModel.LoadData, which reads the database and seeds it first when it is empty, then
 * copies each kept entry's LineOne and LineTwo into a SiteList's website and siteurl.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

using System.Data.Linq;
using System.Data.Linq.Mapping;

using System.Collections.Generic;

namespace Helper
{
    public class Helper
    {

        public List<SiteList> LoadSiteListtoDownload()
        {
            
            MainViewModel mdl = new MainViewModel();
            ObservableCollection<ItemViewModel> enumerableResult = null;
            enumerableResult = mdl.LoadData();

            // The list is emptied before the loop, so the result is empty rather than null when
            // nothing passes the filter.
            List<SiteList> re=new List<SiteList>(){new SiteList()};
            re.Clear();
            foreach (ItemViewModel result in enumerableResult)
            {
                // Only entries whose SiteCount is null are kept, and the "全部" entry is dropped
                // even then.
                if (result.SiteCount == null && result.LineOne != "全部")
                {
              re.Add(new SiteList { website = result.LineOne, siteurl = result.LineTwo });
                }
            }
            return re;
        } 
    }
}
