// Stand-in for the Windows Phone 7.1 SDK: the page base class.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl { }
}
