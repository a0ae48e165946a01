#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.BackgroundTransfer;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using Helper;
using Microsoft.Phone.Info;

namespace i团购
{
    public partial class BackDownload : PhoneApplicationPage
    {
        Helper.Helper helper = new Helper.Helper();

        public BackDownload()
        {
            InitializeComponent();

            // Background transfers may only write under /shared/transfers, so the folder must
            // exist before any request is added.
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!iso.DirectoryExists(@"/shared/transfers"))
                {
                    iso.CreateDirectory(@"/shared/transfers");
                }
            }

            SystemTray.SetIsVisible(this, true);
            SystemTray.SetOpacity(this, 0.0);
            SystemTray.SetForegroundColor(this, Colors.Gray);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
   
            // Saved state means a batch was already in progress: restore the remaining queue and
            // re-check requests that may have finished while the app was away. Requests read back
            // after the app was closed carry no handlers, so this page attaches its own, once.
            if (PhoneApplicationService.Current.State.ContainsKey("siteList"))
            {
                App.siteList = PhoneApplicationService.Current.State["siteList"] as List<SiteList>;
                foreach (var transfer in BackgroundTransferService.Requests)
                {
                    transfer.TransferStatusChanged -= new EventHandler<BackgroundTransferEventArgs>(transfer_TransferStatusChanged);
                    transfer.TransferStatusChanged += new EventHandler<BackgroundTransferEventArgs>(transfer_TransferStatusChanged);
                    transfer.TransferProgressChanged -= new EventHandler<BackgroundTransferEventArgs>(transfer_TransferProgressChanged);
                    transfer.TransferProgressChanged += new EventHandler<BackgroundTransferEventArgs>(transfer_TransferProgressChanged);
                    ProcessTransfer(transfer);
                }


            }
            else
            {
                // Clearing first matters because the old list is shared through App.siteList.
                App.siteList.Clear();
                App.siteList = helper.LoadSiteListtoDownload();

            }


            UpdateUI();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (PhoneApplicationService.Current.State.ContainsKey("siteList"))
            {
                PhoneApplicationService.Current.State.Remove("siteList");
            }
            if (App.siteList.Count() > 0)
            {
                PhoneApplicationService.Current.State["siteList"] = i团购.App.siteList;
            }
        }

        #region Toggle between empty and non-empty text block
        /// <summary>
        /// Shows the list only while the transfer service still holds requests; otherwise shows the
        /// hint text.
        /// </summary>
        private void UpdateUI()
        {
            // If there are unfinished in the background download service requests

            if (BackgroundTransferService.Requests.Count() > 0)
            {
                    EmptyTextBlock.Visibility = Visibility.Collapsed;
                TransferListBox.Visibility = Visibility.Visible;
                TransferListBox.ItemsSource = BackgroundTransferService.Requests;

                
            }
            else
            {
                EmptyTextBlock.Text = "确保您已连接到网络，点开始按钮进行下载. 全部下载约30M流量。";
                EmptyTextBlock.Visibility = Visibility.Visible;

            }
        }
        // Update the UI based on the current state of the Background Transfer Service.
        // Called when the page is navigated to, and when the TransferStatusChanged event
        // is fired for a particular background tranfer request.
        void ProcessTransfer(BackgroundTransferRequest transfer)
        {
            switch (transfer.TransferStatus)
            {
                case TransferStatus.Completed:
                    // Another page that also handles this request may have taken it already.
                    if (BackgroundTransferService.Find(transfer.RequestId) == null)
                        break;
                    // If the status code of a completed transfer is 200 or 206, the
                    // transfer was successful
                    if (transfer.StatusCode == 200 || transfer.StatusCode == 206)
                    {
                        // Remove the transfer request in order to make room in the 
                        // queue for more transfers. Transfers are not automatically
                        // removed by the system.
                        RemoveTransferRequest(transfer.RequestId);
                        // The file is moved from shared/transfers to the name kept in Tag,
                        // replacing any older copy, before it is parsed.
                        IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                        try
                        {                                                
                            string tag = transfer.Tag;
                            if (isoStore.FileExists(tag))
                                isoStore.DeleteFile(tag);
                            if (isoStore.FileExists(transfer.DownloadLocation.OriginalString))
                                isoStore.MoveFile(transfer.DownloadLocation.OriginalString, tag);

                            if (isoStore.FileExists(tag))
                            {                               
                                // Parsing runs off the UI thread; when it ends, addsite queues the
                                // next sites.
                                BackgroundWorker work = new BackgroundWorker();
                                work.DoWork += new DoWorkEventHandler(work_DoWork);
                                work.RunWorkerCompleted += new RunWorkerCompletedEventHandler(work_RunWorkerCompleted);
                                work.RunWorkerAsync(tag);
                            }
                        }
                        finally
                        {
                            if (isoStore != null)
                            {
                                isoStore.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // This will occur when the application is in the background, and the
                        // OS downloads the file. The transfer is complete, but the file
                        // contents hold the error that would have been returned to the
                        // foreground application
                        RemoveTransferRequest(transfer.RequestId);
                    }
                    break;
                // Requests waiting for power or network are dropped instead of kept, so they do
                // not hold one of the five queue slots.
                case TransferStatus.WaitingForExternalPower:
                    RemoveTransferRequest(transfer.RequestId);
                     break;
                case TransferStatus.WaitingForExternalPowerDueToBatterySaverMode:
                    RemoveTransferRequest(transfer.RequestId);
                      break;
                case TransferStatus.WaitingForNonVoiceBlockingNetwork:
                    RemoveTransferRequest(transfer.RequestId);
                       break;
                case TransferStatus.WaitingForWiFi:
                    RemoveTransferRequest(transfer.RequestId);
                  break;
            }
            UpdateUI();
        }

        void transfer_TransferStatusChanged(object sender, BackgroundTransferEventArgs e)
        {
            ProcessTransfer(e.Request);
        }

        void work_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            addsite();
        }

        void work_DoWork(object sender, DoWorkEventArgs e)
        {
            string filename = e.Argument as string;
            Helper.Download dl = new Helper.Download();
            dl.ReadFiletoSave(filename);

        }
        void transfer_TransferProgressChanged(object sender, BackgroundTransferEventArgs e)
        {
            UpdateUI();
        } 
        #endregion

        /// <summary>
        /// Reads the downloaded file, deletes it and hands its text to Download on the UI thread,
        /// then refills the queue.
        /// </summary>
        void ResultCheck(object filenameObject)
        {
                string tag = filenameObject as string;
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                if (isoStore.FileExists(tag))
                {
                    IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(tag, FileMode.Open, isoStore);
                    StreamReader reader = new StreamReader(fileStream);
                    string textFile = reader.ReadToEnd();
                    fileStream.Dispose();
                   
                    fileStream.Close();
                    reader.Dispose();
                    reader.Close();
                    isoStore.DeleteFile(tag);
                    Helper.Download dl = new Helper.Download();
                    Dispatcher.BeginInvoke(() =>
                    {
                                dl.DownloadedCompleted(textFile);
    
                    });
                    isoStore.Dispose();
                }
                addsite();
        }

       

        void RemoveTransferRequest(string transferID)
        {
            // Use Find to retrieve the transfer request with the specified ID.
            BackgroundTransferRequest transferToRemove = BackgroundTransferService.Find(transferID);

            // try to remove the transfer from the background transfer service.
            if (BackgroundTransferService.Requests.Contains(transferToRemove))
            {
                // Remove can throw if the request finished or was removed meanwhile; that case is
                // ignored.
                try
                {
                    // Remove the transfer request by passing it in to the 
                    // RemoveTransferRequest method.
                    BackgroundTransferService.Remove(transferToRemove);
                }
                catch
                {
                }
            }
            UpdateUI();
        }

        void addsite()
        {
  
            if (App.siteList.Count > 0)
            {
                // Keeps at most five requests in the service; each pass takes sites from the front
                // of the list, so the list shrinks as they are queued.
                while (BackgroundTransferService.Requests.Count() < 5 && App.siteList.Count > 0)
                {
                    SiteList site = App.siteList[0];
                    App.siteList.RemoveAt(0);
                    if(site.siteurl != null)
                    AddOneSites(site);
                }

            }
            else if (BackgroundTransferService.Requests.Count() == 0)
            {
                TransferListBox.Visibility = Visibility.Collapsed;
                UpdateUI();
                EmptyTextBlock.Text = "全部下载已完成";
            }



        }
        void AddOneSites(SiteList site)
        {
            // siteurl may be absolute or relative; website is used both as the download file name
            // and as the Tag that later names the final file.
            Uri downloadUri = new Uri(site.siteurl.ToString(),UriKind.RelativeOrAbsolute);
            BackgroundTransferRequest transferRequest = new BackgroundTransferRequest(downloadUri);
            transferRequest.Method = "GET";


            string website = site.website.ToString();
            using (IsolatedStorageFile isoStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Deletes any earlier file with the final name so a stale copy is not mistaken for
                // a new result.
                if (isoStorage.FileExists(website))
                {
                    isoStorage.DeleteFile(website);
                }
                isoStorage.Dispose();
            }
            Uri transferUri = new Uri("shared/transfers/" + website, UriKind.RelativeOrAbsolute);
            transferRequest.DownloadLocation = transferUri;
            transferRequest.Tag = website;
            // Allows cellular and battery transfers; otherwise requests would sit in the waiting
            // states that ProcessTransfer removes.
            transferRequest.TransferPreferences = TransferPreferences.AllowCellularAndBattery;
            transferRequest.TransferStatusChanged += new EventHandler<BackgroundTransferEventArgs>(transfer_TransferStatusChanged);
            transferRequest.TransferProgressChanged += new EventHandler<BackgroundTransferEventArgs>(transfer_TransferProgressChanged);

            try
            {
                // Add throws when the queue is full or a request for the same URI exists; that
                // site is then skipped and not retried.
                BackgroundTransferService.Add(transferRequest);
      
        
            }
            catch
            {
            }

            UpdateUI();
        }
        // Handle the Button click event to reconnect to the Background Transfer Service and
        //    Retry the transfer.
        void RestartTransferButton_Click(object sender, EventArgs e)
        {
            
            // Resumes from whatever is left in App.siteList; removed or cancelled sites are not
            // put back.
            addsite();
        }

        // Handle the Button click event to reconnect to the Background Transfer Service and to
        // remove the transfer request.
        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Button item = sender as Button;
            RemoveTransferRequest(item.Tag.ToString());
            UpdateUI();
        }

        // Handle Button event to cancel all transfer requests
        void CancelAllButton_Click(object sender, EventArgs e)
        {
            // Unsubscribes and removes each download, and updates the UI
            foreach (var transfer in BackgroundTransferService.Requests)
            {
                RemoveTransferRequest(transfer.RequestId);
            }

            EmptyTextBlock.Text = "下载已停止.点开始接着下载未完成任务。";
            EmptyTextBlock.Visibility = Visibility.Visible;

            TransferListBox.Visibility = Visibility.Collapsed;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateUI();
        }

        private void ApplicationBarMenuItem_Click_1(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }
    }
}
