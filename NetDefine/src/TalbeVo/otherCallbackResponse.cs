/*
 * Plain holder for a callback result: a response stream plus request, queue, error, specific-code
 * and content strings, all public fields, each string starting empty rather than null.
 */
using Hammock;
using Hammock.Silverlight.Compat;
using Hammock.Web;
using Hammock.Authentication.Basic;
using Microsoft.Phone.Controls;
using System.IO;

using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using NetDefine;
using System.Xml.Serialization;
using weibo4net.Entities;
using System.Windows;
using Hammock.Authentication.OAuth;

namespace TalbeVo
{
    public class otherCallbackResponse //实现自定义扩展返回值
    {
        public System.IO.Stream _stream;

        public string _requestID = "";

        public string _queueID = "";

        public string _errCode = "";

        public string _specificCode = "";

        public string _content = "";
    }
}
