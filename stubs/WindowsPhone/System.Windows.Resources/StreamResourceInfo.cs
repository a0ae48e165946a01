// Stand-in for the Windows Phone 7.1 SDK (Silverlight): namespace System.Windows.Resources, which
// NetDefine's NetEngine imports; a resource stream with its content type.
using System.IO;

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; ContentType = contentType; }
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}
