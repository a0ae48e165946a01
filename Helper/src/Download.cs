using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO.IsolatedStorage;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;

 

namespace Helper
    {
    public class Download
        {
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so there is no call on a null
        /// delegate.
        /// </summary>
        void NotifyPropertyChanged(String propertyName)
          {
          if (null != PropertyChanged)
            {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
          }

        private ObservableCollection<tuanItem> _toDoItems;
        public ObservableCollection<tuanItem> ToDoItems
          {
          get
            {
            return _toDoItems;
            }
          set
            {
            // Notifies only when a different collection reference is assigned; changes inside the
            // same collection do not raise this event.
            if (_toDoItems != value)
              {
              _toDoItems = value;
              NotifyPropertyChanged("ToDoItems");
              }
            }
          }
        /// <summary>
        /// Copies the deal's display fields into a new favItem (tel and addr are not copied) and
        /// inserts it unless a stored favourite already matches.
        /// </summary>
        public void addtofavDB(tuanItem com)
            {
            favItem fi = new favItem();
            fi.name = com.name;
            fi.loc = com.loc;
            fi.website = com.website;
            fi.siteurl = com.siteurl;
            fi.city = com.city;
            fi.title = com.title;
            fi.image = com.image;
            fi.startTime = com.startTime;
            fi.endTime = com.endTime;
            fi.value = com.value;
            fi.price = com.price;
            fi.rebate = com.rebate;
            fi.bought = com.bought;
            fi.detail = com.detail;
            ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
            // The match is a substring test on title: with a stored favourite titled "ABC deal",
            // adding a deal titled "ABC" finds one row and inserts nothing.
            var q = from c in db.ToDoItemsfav
                    where c.title.Contains(fi.title)
                    select c;
            if (q.Count() < 1)
                {
                //add the new news items
                db.ToDoItemsfav.InsertOnSubmit(fi);
                //save the changes
                db.SubmitChanges();
                }
            db.Dispose();

            }
        public void delfromfavDB(favItem t)
            {
            ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
            var q = from c in db.ToDoItemsfav
                    where c.ToDoItemId == t.ToDoItemId
                    select c;
            favItem fi = q.FirstOrDefault();
            db.ToDoItemsfav.DeleteOnSubmit(fi);
            //save the changes
            db.SubmitChanges();
            db.Dispose();
            }
        public List<favItem> showfavItemList()
          {
          ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
          // 返回结果到结果集中
          var allFavs = from item in db.ToDoItemsfav
                        select item;
          // The list is built here, before Dispose, so the query runs while the context is still
          // open.
          List<favItem> favList = new List<favItem>(allFavs);

          db.SubmitChanges();
          db.Dispose();
          return favList;
          }
        /// <summary>
        /// Any exception, from bad XML, a missing element or a failed save, is swallowed, so a
        /// failed parse leaves the database unchanged rather than partly filled.
        /// </summary>
        public void DownloadedCompleted(string result)
            {
            try
                {
                XElement feedXml = XElement.Parse(result);
                // The layout is chosen from the raw text: only when both marker strings occur is
                // the deals/data layout parser used; all other feeds go to the url-element parser.
                if(result.Contains("meituan.com") && result.Contains("美团网"))
                    {
                    xmlresultMeituan(feedXml);
                    }
                else
                    {
                    xmlresultallothers(feedXml);
                    }
                }
            catch
                {
                }
            }
        /// <summary>
        /// Application-wide settings shared by the parsers, the tile update and the reset logic;
        /// "citystring" holds the user's selected city.
        /// </summary>
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Parses a feed whose root holds url elements, each with loc and a data/display block,
        /// into tuanItems and saves the whole batch at the end.
        /// </summary>
        public void xmlresultallothers(XElement feedXml)
          {
          ObservableCollection<tuanItem> tis = new ObservableCollection<tuanItem>();

          tuanItem fi;
          // Epoch 1970-01-01 shifted by eight hours, so feed timestamps in seconds are shown as
          // UTC+8 dates.
          var time = new DateTime(1970, 1, 1).AddHours(8);
          foreach (var item in feedXml.Elements("url"))
            {
            fi = new tuanItem();
            fi.city = "北京";
            fi.loc = item.Element("loc").Value;
            fi.website = item.Element("data").Element("display").Element("website").Value;
            fi.city = item.Element("data").Element("display").Element("city").Value;
            fi.title = item.Element("data").Element("display").Element("title").Value;
            fi.image = item.Element("data").Element("display").Element("image").Value;
            // Example: a startTime of 86400 gives 1970-01-02 08:00 and is formatted as "01月02日".
            fi.startTime = time.AddSeconds(Convert.ToDouble(item.Element("data").Element("display").Element("startTime").Value)).ToString("MM月dd日");
            fi.endTime = time.AddSeconds(Convert.ToDouble(item.Element("data").Element("display").Element("endTime").Value)).ToString("MM月dd日");
            fi.value = item.Element("data").Element("display").Element("value").Value;
            fi.price = item.Element("data").Element("display").Element("price").Value;
            // A missing rebate element makes Element return null and .Value throw, which is caught
            // here and leaves rebate unset.
            try
              {
              fi.rebate = item.Element("data").Element("display").Element("rebate").Value;
              }
            catch
              {
              }
            fi.bought = item.Element("data").Element("display").Element("bought").Value;
            // When detail is missing the title is used instead, so detail is never left empty by
            // this branch.
            try
              {
              fi.detail = item.Element("data").Element("display").Element("detail").Value;
              }
            catch
              {
              fi.detail = fi.title;
              }
            ///超级路径不一样
            if (fi.website.Equals("大众点评团"))
              {
              fi.name = fi.title;
              fi.title = item.Element("data").Element("display").Element("description").Value;
              }
            else if (fi.website.Equals("手拉手团购网"))
              {
              fi.name = item.Element("data").Element("shops").Element("shop").Element("name").Value;
              fi.tel = item.Element("data").Element("shops").Element("shop").Element("tel").Value;
              fi.addr = item.Element("data").Element("shops").Element("shop").Element("addr").Value;
              }
            else
              {
              fi.name = fi.title;
              }

            // Only deals for the saved city or for the literal 全国 are kept.
            if (fi.city.Equals(userSettings["citystring"]) || fi.city.Equals("全国"))
              {
              tis.Add(fi);
              }
            }
          // Saving happens once after the loop; an exception in any item aborts the method, and
          // the batch is not saved.
          savetuanlisttoDB(tis);
          }

        /// <summary>
        /// Reads a saved download file from isolated storage, deletes it, then parses its text; the
        /// file is removed before parsing, so it is consumed even when parsing fails.
        /// </summary>
        public void ReadFiletoSave(string filename)
            {
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            if (isoStore.FileExists(filename))
                {
                //开始加载
                IsolatedStorageFileStream iso = new IsolatedStorageFileStream(filename, FileMode.Open, isoStore);
                StreamReader re = new StreamReader(iso);
                string result = re.ReadToEnd();
                iso.Dispose();
                iso.Close();
                re.Dispose();
                re.Close();
                isoStore.DeleteFile(filename);
                // Called only when the file exists; a missing file does nothing apart from
                // releasing the store.
                DownloadedCompleted(result);
                }
            isoStore.Dispose();

            }
        /// <summary>
        /// Parses the deals/data layout, where each data element holds one deal element, and saves
        /// the matching deals as one batch.
        /// </summary>
        public void xmlresultMeituan(XElement feedXml)
        {
            var time = new DateTime(1970, 1, 1).AddHours(8);
            ObservableCollection<tuanItem> tis = new ObservableCollection<tuanItem>();
            tuanItem fi;
            // Elements("deals").Elements("data") takes the data children of every deals element
            // directly under the root.
            foreach (var item in feedXml.Elements("deals").Elements("data"))
            {
                // Filters before building the item, on the deal's city_name against the saved city
                // or the literal 全国.
                if (item.Element("deal").Element("city_name").Value.Equals(userSettings["citystring"]) || item.Element("deal").Element("city_name").Value.Equals("全国"))
                {
                    fi = new tuanItem();
                    fi.city = "北京";
                    fi.loc = item.Element("deal").Element("deal_url").Value;
                    // The website name is fixed for this layout, and siteurl is set to the same
                    // text.
                    fi.website = "美团网";
                    fi.siteurl = fi.website;
                    fi.city = item.Element("deal").Element("city_name").Value;
                    fi.title = item.Element("deal").Element("deal_title").Value;
                    fi.image = item.Element("deal").Element("deal_img").Value;
                    // If either timestamp is missing or not numeric, both dates are skipped
                    // together and left unset.
                    try
                    {
                        fi.startTime = time.AddSeconds(Convert.ToDouble(item.Element("deal").Element("start_time").Value)).ToString("MM月dd日");
                        fi.endTime = time.AddSeconds(Convert.ToDouble(item.Element("deal").Element("end_time").Value)).ToString("MM月dd日");
                    }
                    catch
                    {
                    }

                    fi.value = item.Element("deal").Element("value").Value;
                    fi.price = item.Element("deal").Element("price").Value;
                    try
                    {
                        fi.rebate = item.Element("deal").Element("rebate").Value;
                    }
                    catch { }
                    // This layout reports the sold count in sales_num, stored in the same bought
                    // field the other parser fills.
                    fi.bought = item.Element("deal").Element("sales_num").Value;
                    try
                    {
                        fi.detail = item.Element("deal").Element("deal_desc").Value;
                    }
                    catch
                    {
                        fi.detail = fi.title;
                    }
                    fi.name = fi.title;
                    if (fi.city.Equals(userSettings["citystring"]))//只加入自己城市的
                    {
                        tis.Add(fi);
                    }
                }
            }
            savetuanlisttoDB(tis);
        }

        //从本地数据库读取团购列表，根据网站名称进行过滤
        public ObservableCollection<tuanItem> ReadItemListfromDB(string sitename, string city)
            {
            ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);

            // 返回结果到结果集中
            var matches = from item in db.ToDoItems
                          where (item.website.Equals(sitename) || sitename.Equals("全部"))
                          && (item.city.Equals(city) || item.city.Equals("全国"))
                          select item;
            // Building the collection here runs the query before the context is disposed.
            ObservableCollection<tuanItem> deals = new ObservableCollection<tuanItem>(matches);
           
            db.SubmitChanges();
            db.Dispose();
            return deals;
            }
        /// <summary>
        /// Returns every row of the site list table as ItemViewModel objects; the query does not
        /// use its two arguments.
        /// </summary>
        public ObservableCollection<ItemViewModel> ReadSiteListfromDB(string sitename, string city)
            {
            ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);

            // 返回结果到结果集中
            var allRows = from item in db.SiteListDB
                          select item;
            ObservableCollection<ItemViewModel> sites = new ObservableCollection<ItemViewModel>(allRows);

            db.SubmitChanges();
            db.Dispose();
            return sites;
            }
        /// <summary>
        /// Inserts a non-empty batch, then writes the batch size as the count for the first item's
        /// website and the total row count as the count for 全部.
        /// </summary>
        public void savetuanlisttoDB(ObservableCollection<tuanItem> tis)
            {
            if (tis.Count > 0)
                {
                 try
                    {
                    using ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
                    // All items are assumed to share one website, since only tis[0].website
                    // receives the count.
                    db.ToDoItems.InsertAllOnSubmit(tis);
                    //save the changes
                    db.SubmitChanges();
                    updateSiteCount(tis[0].website, tis.Count.ToString());
                    // The total is counted after the first SubmitChanges, so it already includes
                    // this batch: with 30 stored rows and a batch of 10 it writes 40.
                    updateSiteCount("全部", db.ToDoItems.Count().ToString());
                    db.SubmitChanges();
                    db.Dispose();
                    }
                catch
                    {
                    }

                }
           
            }
        /// <summary>
        /// Replaces each site-list row whose LineOne equals sitename with a copy that has the same
        /// id and lines and a bracketed count: sitecount "12" gives SiteCount "[12]".
        /// </summary>
        public void updateSiteCount(string sitename, string sitecount)
            {
             ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
            var iv = (from itemview in db.SiteListDB
                     where  itemview.LineOne == sitename
                     select itemview);
            // When no row has this name nothing changes in the table; the tile update below still
            // runs for 全部.
            foreach (var item in iv)
                {
                db.SiteListDB.DeleteOnSubmit(item);
                db.SiteListDB.InsertOnSubmit(new ItemViewModel 
                    { 
                    ToDoItemId = item.ToDoItemId,
                    LineOne=item.LineOne,
                    LineTwo = item.LineTwo,
                    SiteCount = string.Concat("[",sitecount,"]")
                    });
                }
                db.SubmitChanges();
                db.Dispose();
            if(sitename=="全部")
                {
                // The tile is updated through the UI dispatcher, so this method can be called from
                // a non-UI thread.
                Deployment.Current.Dispatcher.BeginInvoke(delegate()
                {
                // Example: sitecount "40" gives back text "40条团购" and a tile count of 40.
                freshTile(String.Concat(sitecount, "条团购"), sitecount);
                });
                }
            }
        /// <param name="backtext">用户置顶时看到的文本</param>
        /// <param name="Counttext">数字图标文本</param>
        public void freshTile(string backtext, string Counttext)
            {
            // Updates the first active tile, which is the application's primary tile, with the
            // city in both titles and the given count and back text.
            ShellTile tile = ShellTile.ActiveTiles.First();

            if (tile != null)
                {
                int count;
                // An empty count text becomes 0; any other text goes to int.Parse and must be a
                // whole number.
                if (Counttext == "")
                    count = 0;
                else
                    count = int.Parse(Counttext);
                StandardTileData tileData = new StandardTileData
                {
                    Title = "i团购-" + userSettings["citystring"],
                    BackgroundImage = new Uri("Background.png", UriKind.Relative),
                    Count = count,  // Value between 1-99 will be rendered as text.
                    BackTitle = "i团购-" + userSettings["citystring"],
                    BackBackgroundImage = new Uri("Background.png", UriKind.Relative),
                    BackContent = backtext
                };

                tile.Update(tileData);
                }
            }

        /// <summary>
        /// This method returns an absolute URI filepath for a JPEG in Isolated Storage.
        /// </summary>
        /// <param name="id">Uniquely identifies the background.</param>
        /// <returns>Absolute URI filepath for a JPEG in Isolated Storage.</returns>
        public string CreateBackground(string id)
          {
          // Tile images must be placed under Shared/ShellContent in isolated storage for the phone
          // shell to read them.
          const string shellContentDirectory = "Shared/ShellContent/Tiles";
          string backgroundJpgFilePath = String.Format("{0}/{1}.jpg", shellContentDirectory, id);
          // A reference to the store.
          using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
            // Ensure that directory structure exists.
            if (!myStore.DirectoryExists(shellContentDirectory))
              {
              myStore.CreateDirectory(shellContentDirectory);
              }
            // Copies TempJPEG.jpg over any existing file; the path is returned even when no
            // temporary image exists, so it can point to no file.
            if (myStore.FileExists("TempJPEG.jpg"))
              {
              myStore.CopyFile("TempJPEG.jpg", backgroundJpgFilePath, true);
              }
            }
          // Example: id "5" returns "isostore:/Shared/ShellContent/Tiles/5.jpg".
          return "isostore:/" + backgroundJpgFilePath;
          }
        /// <summary>
        /// Renders a 173x173 tile image with a packaged picture as background and the temporary
        /// JPEG, or the same packaged picture when none exists, across the top 94 pixels, saves it
        /// as {id}small.jpg and returns its isostore URI.
        /// </summary>
        public string CreateBackgroundsmall(string id)
          {
          var background = new Grid
            {
            Background = new ImageBrush
              {
              ImageSource = new BitmapImage(new Uri("/团团赚;component/173Red.jpg", UriKind.Relative)) { CreateOptions = BitmapCreateOptions.IgnoreImageCache },
              },
            Width = 173,
            Height = 173
            };
          IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
          Stream resourceStream; BitmapImage bi = new BitmapImage();
          if (isoStore.FileExists("TempJPEG.jpg"))
            {
            resourceStream = isoStore.OpenFile("TempJPEG.jpg", FileMode.Open);
            bi.SetSource(resourceStream);
            }
          else
            {
            resourceStream = null;
            bi.UriSource =  new Uri("/团团赚;component/173Red.jpg", UriKind.Relative);
            }
          var newImage = new Image
            {
            Height = 94,
            Width = 173,
            Source = bi
            };

          background.Children.Add(newImage);
          // Arrange gives the grid its size without adding it to the visual tree, which the
          // WriteableBitmap needs to render it.
          background.Arrange(new Rect(0, 0, 173, 173));
          var wBitmap = new WriteableBitmap(background, null);
          // The temporary file stream is closed only after the bitmap has been rendered from it.
          if (resourceStream != null) resourceStream.Dispose();
          isoStore.Dispose();
          const string shellContentDirectory = "Shared/ShellContent/Tiles";
          string backgroundJpgFilePath = String.Format("{0}/{1}small.jpg", shellContentDirectory, id);
          // Writes a WriteableBitmap object to a JPEG stream in IsoltedStorage.
          using (IsolatedStorageFile myStore =
            IsolatedStorageFile.GetUserStoreForApplication())
            {
            if (!myStore.DirectoryExists(shellContentDirectory))
              {
              myStore.CreateDirectory(shellContentDirectory);
              }

            using (var fileStream =
                                   myStore.OpenFile(backgroundJpgFilePath, System.IO.FileMode.Create))
              {
              // Writes at 173x173 with quality 100, and FileMode.Create replaces an earlier image
              // for the same id.
              wBitmap.SaveJpeg(fileStream, 173, 173, 0, 100);
              }
            }
          return "isostore:/" + backgroundJpgFilePath;
          }
        /// <summary>
        /// Returns the first favourite whose title contains subtitle, or null when none does; the
        /// list is read before the context is disposed.
        /// </summary>
        public favItem findFaviteminDB(string subtitle) 
          {
          ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);


          // 返回结果到结果集中
          var matches = from item in db.ToDoItemsfav
                        where item.title.Contains(subtitle)
                        select item;
          var found = matches.ToList();
          db.Dispose();
          if (found.Count > 0)
            {
            return found[0];
            }
          return null;
          }
        /// <summary>
        /// Saves a batch and records counts in the settings rather than in the site table; the list
        /// must be non-empty because the key is taken from its first item.
        /// </summary>
        public void savetuanlisttoDB(List<tuanItem> tis)
          {
          // The old entry is removed first so that Add does not fail on an existing key.
          if (userSettings.Contains(tis[0].website))
            {
            userSettings.Remove(tis[0].website);
            }
          ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
          userSettings.Add(tis[0].website, tis.Count);
          db.ToDoItems.InsertAllOnSubmit(tis);
          //save the changes
          db.SubmitChanges();
          db.Dispose();
          if (userSettings.Contains("全部"))
            {
            userSettings.Remove("全部");
            }
          userSettings.Add("全部", ToDoItems.Count);

          }

        /// <summary>
        /// Resets storage while keeping favourites and six settings: favourites are read into
        /// memory, settings are cleared and the non-empty saved values restored, and the database
        /// is deleted and recreated with only the favourites.
        /// </summary>
        public void cleareDB()
          {
          ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
          var allfav = from item in db.ToDoItemsfav
                       select item;
          List<favItem> allFAV = allfav.ToList();
          db.Dispose();



          // Each value stays empty when its key is absent, and empty values are not written back
          // after Clear.
          string citystring = "", citystringE = "", userName = "", userId = "", acessToken = "", acessTokenSecret = "";
            if (userSettings.Contains("citystring"))
                {
              citystring = (string)userSettings["citystring"];
                }
            if (userSettings.Contains("citystringE"))
                {
                citystringE = (string)userSettings["citystringE"];
                }
            if (userSettings.Contains("userName"))
                {
                userName = (string)userSettings["userName"];
                }
            if (userSettings.Contains("userId"))
                {
                userId = (string)userSettings["userId"];
                }
            if (userSettings.Contains("acessToken"))
                {
                acessToken = (string)userSettings["acessToken"];
                }
            if (userSettings.Contains("acessTokenSecret"))
                {
                acessTokenSecret = (string)userSettings["acessTokenSecret"];
                }

            userSettings.Clear();
            if (citystring != "")
                {
                userSettings.Add("citystring", citystring);
                }
            if (citystringE != "")
                {
                userSettings.Add("citystringE", citystringE);
                }
            if (userName != "")
                {
                userSettings.Add("userName", userName);
                }
            if (userId != "")
                {
                userSettings.Add("userId", userId);
                }
            if (acessToken != "")
                {
                userSettings.Add("acessToken", acessToken);
                }
            if (acessTokenSecret != "")
                {
                userSettings.Add("acessTokenSecret", acessTokenSecret);
                }
            // The reset also records today's date, so isfirstruntoday returns false for the rest
            // of the day.
            userSettings.Add("today", DateTime.Today.ToString());
            try
                {
                ToDoDataContext db1 = new ToDoDataContext(ToDoDataContext.DBConnectionString);
                db1.DeleteDatabase();
                db1.Dispose();
                }
            catch { }
            try
                {
                // Favourites are re-inserted only after the new database exists; if creation fails
                // the exception is swallowed and the favourites held in memory are not saved.
                db = new ToDoDataContext(ToDoDataContext.DBConnectionString);
                if (!db.DatabaseExists())
                    {
                    db.CreateDatabase();
                    }
                //favitem
                if (allFAV.Count() > 0)
                    {
                    db.ToDoItemsfav.InsertAllOnSubmit(allFAV);
                    db.SubmitChanges();
                    }
                db.Dispose();
                }
            catch { }

            }
        /// <summary>
        /// Returns true on the first call of each day, comparing today's date text with the stored
        /// "today" value and storing the new date; with no stored value it stores today and returns
        /// true.
        /// </summary>
        public bool isfirstruntoday()
            {
            if (userSettings.Contains("today"))
                {
                DateTime dt = DateTime.Today;
                // The comparison uses the date formatted by DateTime.ToString, so the stored value
                // must have been written with the same formatting.
                if (!dt.ToString().Equals((string)userSettings["today"]))
                    {
                    try
                        {
                        userSettings.Remove("today");
                        userSettings.Add("today", DateTime.Today.ToString());
                        }
                    catch { }
                    return true;
                    }
                else
                    {
                    return false;
                    }
                }
            else
                {
                userSettings.Add("today", DateTime.Today.ToString());
                return true;
                }
            }
        }
    }
