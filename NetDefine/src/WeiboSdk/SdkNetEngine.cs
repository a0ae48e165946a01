// WeiboSdk: the library's public face under the names the app uses. The engine is TalbeVo.NetEngine and
// the commands are NetDefine's, under the SDK's field names; nothing here sends a request of its own.
using System;
using System.Linq;
using NetDefine;
using TalbeVo;

namespace WeiboSdk
{
    /// <summary>The SDK's requests, numbered as the engine's ServiceType (userFollow is the friendship create).</summary>
    public enum SdkRequestType
    {
        UPLOAD_MESSAGE_PIC = (int)ServiceType.UPLOAD_MESSAGE_PIC,
        userFollow = (int)ServiceType.FRIENDSHIP_CREATE,
        FRIENDSHIP_SHOW = (int)ServiceType.FRIENDSHIP_SHOW
    }

    /// <summary>The codes otherCallBack gives, under their EErrCode names.</summary>
    public enum SdkErrCode { XSUCCESS, XPARAM_ERR, NET_UNUSUAL, SERVER_ERR }

    public class SdkResponse
    {
        public string content;
        public SdkErrCode errCode;
    }

    public class SdkNetEngine : NetEngine
    {
        public delegate void SdkCallBack(SdkRequestType requestType, SdkResponse response);

        /// <summary>Sends the command as the engine's request of the same number; the raw answer comes back through otherCallBack.</summary>
        public bool RequestCmd(SdkRequestType requestType, CmdBase command, SdkCallBack callBack, DataType dataType)
        {
            otherCallBack = delegate(ServiceType type, otherCallbackResponse response)
            {
                string name = typeof(EErrCode).GetFields().First(f => (string)f.GetValue(null) == response._errCode).Name;
                callBack(requestType, new SdkResponse { content = response._content, errCode = (SdkErrCode)Enum.Parse(typeof(SdkErrCode), name) });
            };
            return NetRequest((ServiceType)requestType, command, dataType);
        }
    }

    /// <summary>NetDefine.FriendShip: sourceId and userId are its _sourceId and _userId (the target).</summary>
    public class cmdFriendShip : FriendShip
    {
        public string sourceId { get { return _sourceId; } set { _sourceId = value; } }
        public string userId { get { return _userId; } set { _userId = value; } }
        public string acessTokenSecret { get { return accessTokenSecret; } set { accessTokenSecret = value; } }
        /// <summary>The target side's request data.</summary>
        public CmdBase TargetData { get; } = new CmdBase();
    }

    /// <summary>NetDefine.UploadPic: the status text and the picture's path in isolated storage.</summary>
    public class cmdUploadPic : UploadPic
    {
        public string messageText { get { return _messageText; } set { _messageText = value; } }
        public string picPath { get { return _picPath; } set { _picPath = value; } }
        public string acessTokenSecret { get { return accessTokenSecret; } set { accessTokenSecret = value; } }
    }

    public static class SdkData
    {
        /// <summary>The address the authorize page sends the browser back to; OAuthControl catches it.</summary>
        public static string callBackUrl = "";
    }
}
