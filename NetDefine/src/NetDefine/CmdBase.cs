/*
 * Defines the request parameter objects handed to the networking layer, plus a table of string
 * result codes. Every request type derives from CmdBase, which carries shared fields (token pair,
 * paging flag, extension tag, queue and request ids) and can save itself to, and reload itself
 * from, the application's isolated storage as XML. Only five derived types (UploadMessage,
 * UploadPic, Reply_Comment, RepostMessage and SendDirectMessage) set an extension tag in their
 * constructor, and these are the only types Deserialize will hand back. Saving and loading both
 * build an XmlSerializer from the runtime type of the calling instance, so a load must be made
 * through an instance of the same type that was saved.
 */
using System;

using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using SinaBase;
namespace NetDefine
{
    /// <summary>
    /// Result codes are strings, so they must be compared as strings: "004" and "4" are different
    /// codes, and success is the single character "0" rather than "000".
    /// </summary>
    public class EErrCode
    {
        #region  错误码定义
        /// <summary>
        /// xml 参数解析错误
        /// </summary>
        public const string XPARAM_ERR = "021";
        /// <summary>
        /// 成功
        /// </summary>
        public const string XSUCCESS = "0";
        /// <summary>
        /// 内部登录失败
        /// </summary>
        public const string XINNER_LOGION_FAILED = "002";
        /// <summary>
        /// oauth验证失败
        /// </summary>
        public const string XAUTH_VERIFY = "003";
        /// <summary>
        /// 验证错误
        /// </summary>
        public const string XAUTH_FAILED = "004";
        /// <summary>
        /// 网络异常
        /// </summary>
        public const string NET_UNUSUAL = "005";
        /// <summary>
        /// 服务器异常
        /// </summary>
        public const string SERVER_ERR = "006";
        /// <summary>
        /// 404
        /// </summary>
        public const string NET_ERR404 = "0404";
        /// <summary>
        /// 503
        /// </summary>
        public const string NET_ERR503 = "0503";
        #endregion
    }
    /// <summary>
    /// Base for every request. All state is in public fields because XmlSerializer writes only
    /// public fields and properties, so these are what get persisted; string fields start as empty
    /// strings rather than null.
    /// </summary>
    public class CmdBase
    {
        public string acessToken = "";
        public string accessTokenSecret = "";
        public bool isMore = false;
        /// <summary>
        /// Set to a fixed tag by the constructors of the five storable types; every other type
        /// shown here leaves it empty.
        /// </summary>
        public String extension = "";
        public String _queueId = "";
        public String requestId = "";


        #region  序列化、反序列化
        /// <summary>
        /// Writes this object as XML to fileName in the per-user application store and returns true
        /// on success. An empty name returns false without touching storage; any exception during
        /// storage access or serialization is logged through Logger.Fatal and turned into false, so
        /// callers only ever see the boolean.
        /// </summary>
        public bool Serialize(String fileName)
        {
            if (fileName.Length == 0)
            { 
                return false;
            }
            try
            {
                using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // An earlier copy under the same name is removed before creating the file, so
                    // the stored content comes only from this call.
                    if (storageFile.FileExists(fileName))
                    {
                        storageFile.DeleteFile(fileName);
                    }
                    using (IsolatedStorageFileStream istm = storageFile.CreateFile(fileName))
                    {
                        // The runtime type is used, not CmdBase, so fields declared in the
                        // subclass are written too; for example, saving an UploadPic stores
                        // _picPath alongside the base fields, and the XML root element takes the
                        // subclass name.
                        Type type = this.GetType();
                        XmlSerializer xmlSer = new XmlSerializer(type);
                        xmlSer.Serialize(istm, this);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Exception in CmdBase::Serialize:" + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads fileName back and returns a new object; this instance's own fields are left
        /// unchanged. Returns null when the file does not exist, when opening or parsing throws
        /// (the exception is logged), or when the result is not one of the five storable types.
        /// Because the serializer is built from this.GetType(), call it on an instance of the saved
        /// type, e.g. new UploadPic().Deserialize(name); a file written for a different type has an
        /// unexpected root element, fails to parse and yields null.
        /// </summary>
        public CmdBase Deserialize(String fileName)
        {
            CmdBase requestBase = null;
            using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {

                // A missing file is an ordinary outcome here and is reported as null, not as an
                // exception.
                if (!storageFile.FileExists(fileName))
                {
                    return null;
                }
                try
                {
                    using (IsolatedStorageFileStream osm = storageFile.OpenFile(fileName, System.IO.FileMode.Open))
                    {
                        Type type = this.GetType();
                        XmlSerializer xmlDser = new XmlSerializer(type);
                        // XmlSerializer creates the object through its public parameterless
                        // constructor and then assigns the stored values, so an extension value
                        // present in the XML replaces the tag set by the constructor.
                        var loaded = xmlDser.Deserialize(osm);
                        // Type filter: only the five types below are returned. Since loaded always
                        // has the type of this instance, calling this on any other CmdBase
                        // subclass, or on CmdBase itself, returns null even when parsing succeeds.
                        if (loaded != null && loaded is UploadMessage)
                        {
                            requestBase = loaded as UploadMessage;
                        }
                        else if (loaded != null && loaded is UploadPic)
                        {
                            requestBase = loaded as UploadPic;
                        }
                        else if (loaded != null && loaded is Reply_Comment)
                        {
                            requestBase = loaded as Reply_Comment;
                        }
                        else if (loaded != null && loaded is RepostMessage)
                        {
                            requestBase = loaded as RepostMessage;
                        }
                        else if (loaded != null && loaded is SendDirectMessage)
                        {
                            requestBase = loaded as SendDirectMessage;
                        }
                        else 
                        {
                            return null;
                        }

                    }

                }
                catch (Exception ex)
                {
                    Logger.Fatal("Exception in CmdBase::Deserialize:" + ex.Message);
                    return null;
                }
            }
            return requestBase;

        }

        #endregion
    }

    public class VerifyCredential : CmdBase
    {
        public String name = "";
        public String password = "";
        public bool autoSave = false;
    }
    /// <summary>
    /// Along with GroupList and GroupTimeline, this is one of the few requests with integer
    /// parameters: type and inbox default to 1, while mid stays null until assigned, unlike the
    /// empty-string defaults used elsewhere.
    /// </summary>
    public class InnerConvert : CmdBase
    {
        public int type = 1;
        public String[] mid;
        public int inbox = 1;
        public bool isBase62 = false;
        public bool isBath = false;
    }
    public class GetTrends : CmdBase
    {
        public String _user_id = "";
        public String _page = "";
        public String _count = "";
    }
    public class FollowTrend : CmdBase
    {
        public String _trendName = "";
    }
    public class DestoryTrend : CmdBase
    {
        public String _trendId = "";
    }
    /// <summary>
    /// Storable type tagged "message"; like the other four tagged types, it can be saved with
    /// Serialize and reloaded with Deserialize.
    /// </summary>
    public class UploadMessage : CmdBase
    {
        public String _status = ""; 
        public String _ReplyId = "";
        public String _lat = ""; 
        public String _long = "";
        public String _annotations = "";
        public UploadMessage()
        {
            this.extension = "message";
        }
    }
    /// <summary>
    /// Storable type tagged "picmess"; only the path string in _picPath is saved, not the picture
    /// data itself.
    /// </summary>
    public class UploadPic : CmdBase
    {
        public String _messageText = ""; 
        public String _lat = ""; 
        public String _long = ""; 
        public String _picPath = "";
        public UploadPic()
        {
            this.extension = "picmess";
        }
    }
    /// <summary>
    /// Storable type tagged "reply_comment"; both flags default to false.
    /// </summary>
    public class Reply_Comment : CmdBase
    {
        public String _blogID = ""; 
        public String _commentText = "";
        public String _cid = "";
        public bool _ifToOrg = false;
        public bool _ifRepost = false;
        public String _withoutMention = "";
        public Reply_Comment()
        {
            this.extension = "reply_comment";
        }
    }
    /// <summary>
    /// Storable type tagged "repost"; _isComment is held as a string, not a bool.
    /// </summary>
    public class RepostMessage : CmdBase
    {
        public String _blogID = "";
        public String _messageText = "";
        public String _isComment = "";
        public RepostMessage()
        {
            this.extension = "repost";
        }
    }
    /// <summary>
    /// Storable type tagged "directmess".
    /// </summary>
    public class SendDirectMessage : CmdBase
    {
        public String _messageText = ""; 
        public String _userId = ""; 
        public String _screenName = "";
        public SendDirectMessage()
        {
            this.extension = "directmess";
        }
    }

    /// <summary>
    /// Every paging and filter value in the timeline classes is kept as a string, with an empty
    /// string as the default.
    /// </summary>
    public class FriendTimeline : CmdBase
    {
        public String _sinceID = ""; 
        public String _maxID = ""; 
        public String _count = ""; 
        public String _page = ""; 
        public String _baseApp = ""; 
        public String _feature = "";
    }
    public class UserTimeline : CmdBase
    {
        public String _userId = ""; 
        public String _screenName = ""; 
        public String _sinceID = "";
        public String _maxID = ""; 
        public String _count = ""; 
        public String _page = ""; 
        public String _baseApp = ""; 
        public String _feature = "";
    }
    public class CommentByID : CmdBase
    {
        public String _blogID = ""; 
        public String _count = ""; 
        public String _page = "";
    }
    public class FriendShip : CmdBase
    {
        public String _sourceId = ""; 
        public String _sourceScreenName = ""; 
        public String _userId = ""; 
        public String _screenName = "";
    }
    public class FriendExist : CmdBase
    {
        public String _userA = ""; 
        public String _userB = "";
    }
    public class GetFriends_Fans : CmdBase
    {
        public String _userId = ""; 
        public String _screenName = ""; 
        public String _cursor = ""; 
        public String _count = "";
    }
    public class GetFavorite : CmdBase
    {
        public String _page = "";
    }
    
    public class BlogID : CmdBase
    {
        public String _blogID = "";
    }
    /// <summary>
    /// Carries its own userName and password fields in addition to the inherited token fields.
    /// </summary>
    public class GetUnreadMessage : CmdBase
    {
        public String userName = ""; 
        public String password = ""; 
        public String withNewStatus = ""; 
        public String sinceID = "";
    }
    /// <summary>
    /// idsArray is null until assigned; isAuth defaults to true.
    /// </summary>
    public class BatchCmd : CmdBase
    {
        public String[] idsArray;
        public bool isAuth = true;
    }
    public class ResetCount : CmdBase
    {
        public String _name = "";
        public String _password = "";
        public String _type = "";
    }
    public class AtUsers : CmdBase
    {
        public String _keyword = "";
        public String _count = ""; 
        public String _type = "";
        public String _range = "";
    }
    public class SearchUser : CmdBase
    {
        public String _keyWord = "";
        public String _sNick = "";
        public String _sDomain = "";
        public String _sIntro = "";
        public String _province = "";
        public String _city = "";
        public String _gender = "";
        public String _comorsch = "";
        public String _sort = "";
        public String _page = "";
        public String _count = "";
        public String _callBack = "";
        public String _base_app = "";
    }
    public class SearchMessage : CmdBase
    {
        public String _q = ""; 
        public String _filter_ori = "";
        public String _filter_pic = ""; 
        public String _fuid = "";
        public String _province = "";
        public String _city = ""; 
        public String _starttime = ""; 
        public String _endtime = "";
        public String _page = ""; 
        public String _count = "";
        public String _needcount = ""; 
        public String _base_app = "";
    }
    public class NormalMessages : CmdBase
    {
        public String _id = ""; 
        public String _sinceID = ""; 
        public String _maxID = "";
        public String _count = "";
        public String _page = "";
    }
    public class HotMessage : CmdBase
    {
        public String _gsid = "";
        public String _picsize = ""; 
        public String _page = ""; 
        public String _pagesize = "";
    }
    public class ContactUsers : CmdBase
    {
        public String _count = ""; 
        public String _cursor = ""; 
        public String _page = "";
    }
    public class InnerLogin : CmdBase
    {
        public String _userName = ""; 
        public String _passWord = "";
    }
    public class ModifyUser:CmdBase
    {
        public String _userId = ""; 
        public String _gsId = ""; 
        public String _nick = ""; 
        public String _intro = "";
        public String _gender = ""; 
        public String _domain = ""; 
        public String _realname = ""; 
        public String _province = "";
        public String _city = ""; 
        public String _email = ""; 
        public String _qq = ""; 
        public String _msn = ""; 
        public String _blog = ""; 
        public String _birth = ""; 
        public String _portraitPath = ""; 
        public String _rename = "";
    }
    public class CoutParam : CmdBase
    {
        public String _count = "";
    }
    public class GetUserInfoInner : CmdBase
    {
        public String _userId = ""; 
        public String _nick = ""; 
        public String _mobile = "";
    }
    /// <summary>
    /// _shortTolong defaults to true.
    /// </summary>
    public class UrlConvert : CmdBase
    {
        public String _url = ""; 
        public bool _shortTolong = true;
    }
    public class GetVersion : CmdBase
    {
        public String _form = ""; 
        public String _wm = "";
    }
    public class GetMapImage : CmdBase
    {
        public String _centerCoordinates = ""; 
        public String _city = ""; 
        public String _coordinates = ""; 
        public String _names = "";
        public String _size = ""; 
        public String _imgFormat = ""; 
        public String _zoom = ""; 
        public String _px = "";
        public String _py = ""; 
        public String _icons = ""; 
        public String _font = ""; 
        public String _lines = "";
        public String _scale = ""; 
        public String _traffic = ""; 
        public String _polygons = "";
    }

    /// <summary>
    /// _listType defaults to 1, while _cursor starts empty.
    /// </summary>
    public class GroupList : CmdBase
    {
        public String _cursor = "";
        public int _listType = 1;
    }
    /// <summary>
    /// Unlike the string paging fields beside it, _feature is an int and defaults to 0.
    /// </summary>
    public class GroupTimeline : CmdBase
    {
        public String _groupId = "";
        public String _sinceId = "";
        public String _maxId = "";
        public String _perPage = "";
        public String _page = "";
        public int _feature = 0;
    }
}
