/*
 * Shows the exception that App handed over through the static Exception field and lets the user
 * send its text by email. On Exit or Back it sets the "exit" state flag, so App stops redirecting
 * later exceptions here.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using i团购;
using Microsoft.Phone.Tasks;

namespace i团购
{
    public partial class ErrorPage : PhoneApplicationPage
    {
        /// <summary>
        /// Static so App can fill it before navigating here; it keeps its value until the next
        /// unhandled exception overwrites it.
        /// </summary>
        public static Exception Exception;
        public ErrorPage()
        {
            // Required to initialize variables

            InitializeComponent();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            ErrorText.Text = Exception.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();

            emailComposeTask.To = "feedback@mail.example";
            emailComposeTask.Body = Exception.ToString();
            emailComposeTask.Subject = "[i团购]错误反馈";

            emailComposeTask.Show();
        }


        private void Button_Exit_Click(object sender, RoutedEventArgs e)
        {
            if (!PhoneApplicationService.Current.State.ContainsKey("exit"))
            {
                PhoneApplicationService.Current.State["exit"] = true;
            }
            // Setting "exit" first makes App's handler leave further exceptions unhandled instead
            // of reopening this page.
            NavigationService.Navigate(new Uri("/NotEizst.xaml", UriKind.Relative));
            
        }


        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (!PhoneApplicationService.Current.State.ContainsKey("exit"))
            {
                PhoneApplicationService.Current.State["exit"] = true;
            }
            // Back is cancelled so that it follows the same path as the Exit button.
            e.Cancel = true;
            NavigationService.Navigate(new Uri("/NotEizst.xaml", UriKind.Relative));
        }


    }
}
