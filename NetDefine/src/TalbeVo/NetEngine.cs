/*
 * Builds HTTP requests for a microblog public API and an inner API through the Hammock REST
 * client, sends them asynchronously and turns each reply into a typed result delivered through two
 * callback fields. NetRequest maps a service type and a command object to a host, path, method,
 * parameters and credentials, builds a StateInfo with ParaStateInfo, and routes the completion to
 * AsyncCallback. AsyncCallback first hands raw content and an error category to otherCallBack. For
 * paged types it then holds DataMgr's xmlLock while DealXmlRecord merges the new XML into a
 * per-type cache file in isolated storage, sets NewFlag marks and works out whether more pages
 * exist, and finally deserializes the stream for insideCallBack. The login, verification and
 * activation helpers chain requests by assigning insideCallBack before each NetRequest, so the
 * field holds whichever handler was set last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using Hammock;
using Hammock.Authentication.Basic;
using Hammock.Authentication.OAuth;
using Hammock.Authentication;
using Hammock.Web;
using System.Windows.Resources;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;


namespace TalbeVo
{
    /// <summary>
    /// Per-request paging context that ParaStateInfo fills from the command object and that
    /// AsyncCallback and DealXmlRecord read once the response arrives. The field defaults stand
    /// whenever the command is null or the service type has no branch in ParaStateInfo.
    /// </summary>
    class StateInfo
    {
        /// <summary>
        /// Extra key (group id, user id or blog id, depending on the type) that DataMgr combines
        /// with the service type to name the cache file and the two settings keys, so each group,
        /// user or blog gets its own stored list; it stays empty for the plain timelines.
        /// </summary>
        public string Id = "";
        /// <summary>
        /// The since_id of a timeline refresh. DealXmlRecord stores it under the NewOld flag key
        /// only when a refresh brings back at least count records and replaces the whole cache
        /// file.
        /// </summary>
        public string sinceId = "";
        /// <summary>
        /// It is compared with the number of records actually returned, through BroadMissNums, to
        /// guess whether the server has further pages.
        /// </summary>
        public int count = 20;//逻辑限制,如果不传默认至少20
        /// <summary>
        /// True when the request asks for older records: max_id is set for the timeline commands,
        /// or the command's isMore flag for the others. It selects the append branch in
        /// DealXmlRecord and is passed to insideCallBack as its last argument.
        /// </summary>
        public bool ifMore = false;
        /// <summary>
        /// True for a first load, meaning neither since_id nor max_id was sent, or the cursor is
        /// empty or -1, or the page is 1. It changes how ifHaveMore is computed when no cache file
        /// exists yet.
        /// </summary>
        public bool atFirst = false;
        /// <summary>
        /// Copied from NetRequest's dataType argument. AsyncCallback uses it only to decide whether
        /// an error body is read as XML or scanned as JSON text for otherCallBack.
        /// </summary>
        public NetDefine.DataType dataType = NetDefine.DataType.XML;
    }
    /// <summary>
    /// One instance owns the two callback fields, the last RestClient and the last credentials, so
    /// every request started through the same instance reports to the same handlers that are set
    /// when its response completes.
    /// </summary>
    public class NetEngine
    {
        /// <summary>
        /// The arguments are the service type, the request id, the queue id, whether the call
        /// succeeded, the deserialized result or an error object, whether more pages are expected,
        /// and whether the request was a load-more.
        /// </summary>
        public delegate void NetCallback(NetDefine.ServiceType type, String requestID, string queueID, bool success, object response, bool isHasMore, bool isUserMore);
        /// <summary>
        /// Receives every completed response before deserialization: the raw content and stream
        /// plus an error category and, for server errors, a specific code cut out of the body.
        /// </summary>
        public delegate void OtherCallback(NetDefine.ServiceType type, otherCallbackResponse response);

        /// <summary>
        /// Host used for every service type below InnBase. It is internal, so other classes in the
        /// assembly can reach the same public host.
        /// </summary>
        internal const string publicApiUrl = "http://api.t.sina.com.cn";
        /// <summary>
        /// Host for the service types at or above InnBase, except INN_LOGIN, which NetRequest sends
        /// to the secure inner host instead.
        /// </summary>
        const string innerApiUrl = "http://api.weibo.cn";
        // Requests that carry the user's password go over TLS.
        const string publicApiSecureUrl = "https://api.t.sina.com.cn";
        /// <summary>
        /// INN_LOGIN is the one inner type that NetRequest points at this host; XAuthLogin uses the
        /// secure public host above.
        /// </summary>
        const string innerApiSecureUrl = "https://api.weibo.cn";
        /// <summary>
        /// Sent as the "from" parameter with GET_VERSION only. Every other inner type sends
        /// ServiceData.From together with a "wm" value instead.
        /// </summary>
        const string fromForVersion = "10104020";

        /// <summary>
        /// Rebuilt on every NetRequest call and assigned to that call's request; it is kept as a
        /// field but no state from an earlier call carries over.
        /// </summary>
        Hammock.Authentication.IWebCredentials credentials;
        /// <summary>
        /// Optional raw-response listener. Its parameter errors are also raised synchronously from
        /// NetRequest through CondErrCallback, before any request is sent.
        /// </summary>
        public OtherCallback otherCallBack;
        /// <summary>
        /// Result listener for deserialized responses. AuthVerify, AuthInnerLogin, UserActivate and
        /// GeniusRequest overwrite it, so an earlier handler stops receiving results once one of
        /// them runs.
        /// </summary>
        public NetCallback insideCallBack;
        /// <summary>
        /// Holds the RestClient of the most recent NetRequest call, so NetStopRequest can reach
        /// only that request and not any started earlier.
        /// </summary>
        RestClient ctlNetStop;

        /// <summary>
        /// Returns how many records short of the requested count a page may be while still counting
        /// as full. The value is count / 5 with integer division: 20 gives 4, 50 gives 10 and 3
        /// gives 0. A count of zero or less falls back to 10. The type argument does not change the
        /// result.
        /// </summary>
        private int BroadMissNums(NetDefine.ServiceType type, StateInfo state)
        {
            int broadMissNums = 10;
            if (state.count > 0)
            {
                broadMissNums = state.count / 5;
            }
            return broadMissNums;
        }

        /// <summary>
        /// 1,把新的xml记录写入存储的记录中,返回确定存储了的记录.
        /// 2,处理NewFlag,和指定类型最后一次的请求时间.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="temStream">新获取的xml文件</param>
        /// <param name="state"></param>
        /// <param name="ifHaveMore">out,表明本地的记录在存储的记录中处在什么样的情况下</param>
        /// <param name="newCount">out,本次返回的记录数(非数据库中)</param>
        /// <returns>返回确定存储了的记录流</returns>
        private Stream DealXmlRecord(NetDefine.ServiceType type, Stream temStream, StateInfo state, out bool ifHaveMore, out int newCount)
        {
            // Loads the response document and any stored file for (type, Id), decides ifHaveMore
            // and writes it as an ifHasMore attribute, then takes one of these paths by type:
            // overwrite the cache, append an older page, prepend or replace on refresh, or return
            // the response unmerged. The returned stream is positioned at 0 and belongs to the
            // caller, which closes it. localStream is declared outside the try so the catch can
            // close the stored file when anything fails.
            IsolatedStorageFileStream localStream = null;
            try
            {
                // ApplicationSettings keeps the two NewFlag bookkeeping keys between responses, so
                // whether a record is marked new can depend on what earlier requests for the same
                // type and Id stored here.
                IsolatedStorageSettings setting = IsolatedStorageSettings.ApplicationSettings;
                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                DataMgr mgr = DataMgr.getInstance();

                // temStream is the response's ContentStream. The load-more branches truncate it
                // and write the edited document back into it, so the caller deserializes the
                // version that carries the ifHasMore and NewFlag attributes.
                XDocument newDoument = XDocument.Load(temStream);
                XDocument localDocument = null;
                XElement newRootElement = newDoument.Root;
                IEnumerable<XElement> newSubElements = mgr.GetDataElements(newDoument, type);//这些记录含root下后两层的数据
                XElement localRootElement = null;
                IEnumerable<XElement> localSubElements = null;

                // The count is taken before the first record can be dropped at the temporary-order
                // step below, so newCount reports what the server sent, not what ends up stored.
                int newCnt = newSubElements.Count();
                newCount = newCnt;//返回实际获取的数量,$这里的处理有点不太适合
                // DataMgr derives the file name from the type and state.Id, so two groups or two
                // users of the same type never share a cache file.
                string localName = DataMgr.getInstance().GetXmlFileName(type ,state.Id);
                if (isolatedStorage.FileExists(localName))
                {
                    // The stored file is opened once and kept open through the method. Branches
                    // that return it leave it open for the caller; branches that return something
                    // else close it first.
                    localStream = new IsolatedStorageFileStream(localName, FileMode.Open, isolatedStorage);
                    localDocument = XDocument.Load(localStream);
                    localRootElement = localDocument.Root;
                    localSubElements = mgr.GetDataElements(localDocument, type);
                }

                // Cursor-paged responses carry next_cursor at the root; where present it decides
                // ifHaveMore directly, and a value of "0" means there is no further page.
                XElement reNewNode = newRootElement.Element("next_cursor");
                bool isTimeLine = false;
                // Only these four types get NewFlag bookkeeping and whole-file replacement when a
                // refresh returns a full page.
                if (NetDefine.ServiceType.FRIENDS_TIMELINE == type ||
                    NetDefine.ServiceType.GROUP_TIMElINE == type ||
                    NetDefine.ServiceType.MENTIONS == type ||
                    NetDefine.ServiceType.COMMENTS_TIMELINE == type)
                {
                    isTimeLine = true;//移掉之前的数据.
                }
                // 合并的方式
                bool ifZeroInStorage = false;
                bool isTempOrder = false;
                // Both flags are set together for these types. isTempOrder drops the first record
                // of a later load-more page. ifZeroInStorage makes a non-timeline refresh leave
                // the stored records untouched instead of prepending the new ones.
                if (type == NetDefine.ServiceType.FRIENDS_TIMELINE ||
                    NetDefine.ServiceType.GROUP_TIMElINE == type ||
                    type == NetDefine.ServiceType.USER_TIMELINE ||
                    type == NetDefine.ServiceType.MENTIONS ||
                    type == NetDefine.ServiceType.COMMENTS_TIMELINE ||
                    type == NetDefine.ServiceType.COMMENTS_BYME ||
                    type == NetDefine.ServiceType.COMMENTS_TOME ||
                    type == NetDefine.ServiceType.DIRECT_MESSAGES ||
                    type == NetDefine.ServiceType.DIRECT_MESSAGES_SENT ||
                    type == NetDefine.ServiceType.REPOST_BY_ME ||
                    type == NetDefine.ServiceType.MESSAGES_WITH
                    )
                {
                    ifZeroInStorage = true;//在存储记录中是否为0
                    isTempOrder = true;//是否为临时排序模式
                }
                // While this key exists, records appended by later load-more pages are flagged
                // new. It is set when a timeline is first stored with no earlier file and removed
                // on every later timeline refresh that finds a stored file.
                string lastReqName = DataMgr.getInstance().GetFirstLookFlagName(type, state.Id);//最近一次从前请求的时间
                // This key holds the since_id of the last refresh that replaced the file. Appended
                // records with a larger numeric id are flagged new until the first record that is
                // not, at which point the key is removed.
                string fromReqName = DataMgr.getInstance().GetNewOldFlagName(type, state.Id);
                // Types outside the InnerGenerBase..InnBase range end up with false below. Types
                // inside the range get a value from the cursor, from the stored attribute or from
                // the count heuristic.
                ifHaveMore = true;//关于服务器端返回的数据(没有graph,另外处理)
                XAttribute isHave;
                // Relies on enum declaration order: only the types declared between InnerGenerBase
                // and InnBase get paging detection here.
                if (type >= NetDefine.ServiceType.InnerGenerBase && type < NetDefine.ServiceType.InnBase)
                {
                    // A load-more response: ifHaveMore is decided only from this page, because
                    // older stored state says nothing about pages beyond it.
                    if (state.ifMore && null != newSubElements)
                    {
                        // Example: next_cursor "0" gives false and any other value gives true. The
                        // element count is ignored when the cursor is present.
                        if (null != reNewNode)//looklook,hotrepost, hotcomment不用处理
                        {
                            ifHaveMore = ("0" == reNewNode.Value ? false : true);
                        }
                        else if (newSubElements.Count() > 0)
                        {
                            // Worked example with count 20, which gives a tolerance of 4: 17
                            // records returned leaves a shortfall of 3 < 4, so more are expected;
                            // 15 returned leaves 5, so the list is treated as exhausted. An empty
                            // page falls through to the false branch below.
                            if (state.count - newSubElements.Count() < BroadMissNums(type, state))
                            {
                                ifHaveMore = true;
                            }
                            else
                            {
                                ifHaveMore = false;
                            }
                            // Dropping the record after newCnt was taken means newCount still
                            // includes it, while the stored file and the rewritten response do
                            // not.
                            if (!state.atFirst)
                            {
                                if (isTempOrder)
                                {
                                    //临时处理方式,丢弃最前的,可能会相同的记录.
                                    newSubElements.ElementAt(0).Remove();
                                }
                            }
                        }
                        else
                        {
                            ifHaveMore = false;
                        }

                        // The flag is stamped on the response root and the document is saved back
                        // into the response stream. The stream is truncated first so no bytes of
                        // the old body remain after the new document.
                        newRootElement.SetAttributeValue("ifHasMore", ifHaveMore);
                        temStream.SetLength(0);
                        newDoument.Save(temStream);
                    }
                    else if (null != newSubElements)
                    {
                        if (null != localRootElement)
                        {
                            // A refresh with an existing cache inherits the ifHasMore already
                            // stored, so fetching newer records does not reset what is known about
                            // older pages; if the attribute is missing, true is assumed.
                            isHave = localRootElement.Attribute("ifHasMore");
                            if (null != isHave)
                            {
                                ifHaveMore = (bool)isHave;
                            }
                            else
                            {
                                ifHaveMore = true;
                            }
                        }
                        else if (state.atFirst)
                        {
                            // With no cache and a first load, the same cursor-or-count test as a
                            // load-more decides whether older pages exist.
                            SinaBase.Logger.Info("Nums" + newCnt);
                            if (null != reNewNode)
                            {
                                ifHaveMore = ("0" == reNewNode.Value ? false : true);
                            }
                            else if (state.count - newSubElements.Count() < BroadMissNums(type, state))
                            {
                                ifHaveMore = true;
                            }
                            else
                            {
                                ifHaveMore = false;
                            }

                        }
                        else
                        {
                            // A refresh with a since_id but no cache file cannot tell how much
                            // older data exists, so it assumes there is more.
                            ifHaveMore = true;
                        }

                        newRootElement.SetAttributeValue("ifHasMore", ifHaveMore);
                        temStream.SetLength(0);
                        newDoument.Save(temStream);
                    }
                    else
                    {
                        // Reached only when GetDataElements returned null. ifHaveMore keeps its
                        // default of true and the stream is left as received.
                        SinaBase.Logger.Warn("Shouldn`t run to here in DealXmlRecord,root and secondelement not found.");
                    }
                }//如果put不是按照线性结构存储,下面需要添加比这里判断更多的情况.
                else
                {
                    // The out parameter must be assigned on every path; types with no paging
                    // report no further pages.
                    ifHaveMore = false;
                }
                // These four types keep only the newest response: any stored file is closed and
                // deleted, then the response is written as the new file and returned.
                // DIRECT_MESSAGES is also in the merge-style lists above and below, but it leaves
                // the method here first.
                if (NetDefine.ServiceType.DIRECT_MESSAGES == type ||
                    NetDefine.ServiceType.FREE_LOOK == type ||
                    NetDefine.ServiceType.HOT_REPOST == type ||
                    NetDefine.ServiceType.HOT_COMMENT == type
                )
                {
                    // The open handle must be closed before the delete, or deleting a file that is
                    // still open fails.
                    if (null != localStream)
                    {
                        localStream.Close();
                    }

                    if (isolatedStorage.FileExists(localName))
                    {
                        isolatedStorage.DeleteFile(localName);
                    }
                    // The file is created fresh, the response document is written into it, and the
                    // stream is rewound so the caller reads the saved content from the start.
                    IsolatedStorageFileStream tem = new IsolatedStorageFileStream(localName, FileMode.Create, isolatedStorage);
                    newDoument.Save(tem);
                    tem.Position = 0;
                    return tem;
                }
                // 优化处理方式,获取的记录在本记录之前,进行合并插入的方式.获取的记录,之前之后都有,则进行合并合适位置插入 之后,暂时不合并.
                if (NetDefine.ServiceType.FRIENDS_TIMELINE == type ||
                    NetDefine.ServiceType.MENTIONS == type ||
                    NetDefine.ServiceType.COMMENTS_TIMELINE == type ||
                    NetDefine.ServiceType.GROUP_TIMElINE == type ||
                    NetDefine.ServiceType.GET_FRIENDS == type ||
                    NetDefine.ServiceType.GET_FANS == type ||
                    NetDefine.ServiceType.GET_FAVORITES == type ||
                    NetDefine.ServiceType.COMMENTS_BYID == type ||
                    NetDefine.ServiceType.MESSAGE_CONTACT_USERS == type ||
                    NetDefine.ServiceType.MESSAGES_WITH == type ||
                    NetDefine.ServiceType.USER_TIMELINE == type ||
                    NetDefine.ServiceType.COMMENTS_BYID_ORG == type ||  //$暂时等同于COMMENTS_BYID
                    NetDefine.ServiceType.COMMENTS_BYME == type ||
                    NetDefine.ServiceType.COMMENTS_TOME == type
                    )
                {
                    // Types reaching this block merge with the stored list. With no stored file
                    // yet, the response becomes the file; for the four timeline types every record
                    // is flagged new and lastReqName is set, so older pages fetched later are also
                    // shown as new.
                    if (null == localRootElement)
                    {
                        if (isTimeLine)
                        {
                            IEnumerable<XElement> ens = from el in newSubElements
                                                        select el;
                            foreach (XElement el in ens)
                            {
                                el.SetAttributeValue("NewFlag", "true");
                            }

                            // Add on an existing key would throw, so the key is removed before
                            // being added again with true.
                            if (setting.Contains(lastReqName))
                            {
                                setting.Remove(lastReqName);
                            }
                            setting.Add(lastReqName, true);
                        }

                        // The caller receives the newly created cache file, already positioned at
                        // 0, rather than the response stream.
                        IsolatedStorageFileStream tem = new IsolatedStorageFileStream(localName, FileMode.Create, isolatedStorage);
                        newDoument.Save(tem);
                        tem.Position = 0;
                        return tem;//当前的直接返回
                    }
                    else if (state.ifMore)
                    {                        
                        // Load-more with an existing cache: each record of the older page gets a
                        // NewFlag where relevant and is appended to the end of the stored root.
                        IEnumerable<XElement> ens = from el in newSubElements
                                                    select el;
                        foreach (XElement el in ens)
                        {
                            if (isTimeLine)
                            {
                            
                                // Ids are compared as unsigned 64-bit numbers. A missing or
                                // non-numeric id throws, and the exception reaches the method's
                                // catch, which closes the stored file and rethrows.
                                string newStr  = el.Element ("id").Value;
                                ulong nowId =  ulong.Parse(newStr);
                                ulong lastId = 0;
                                // Example: the key holds "1000" and the page has ids 1500, 1200
                                // and 900. 1500 and 1200 are flagged new; 900 is flagged false and
                                // the key is removed, so any later records fall through to the
                                // lastReqName test.
                                if(fromReqName.Length >0 && setting.Contains(fromReqName)){
                                    lastId = ulong.Parse( (string)setting[fromReqName]);
                                    if( 0 != lastId && nowId > lastId){
                                        el.SetAttributeValue("NewFlag", "true");
                                    }else{
                                        el.SetAttributeValue("NewFlag", "false");
                                        setting.Remove(fromReqName);//只设置记录一次
                                    }
                                }else if(setting.Contains(lastReqName)){
                                    // No since_id is on record, but the timeline was first stored
                                    // without a cache, so the older records stay marked new.
                                    el.SetAttributeValue("NewFlag", "true");
                                }else{
                                    el.SetAttributeValue("NewFlag", "false");
                                }
                            }
                            // Adding an element that already belongs to newDoument puts a copy
                            // into the stored document, so the response document keeps its own
                            // records for the rewrite below.
                            if (null != localRootElement)
                            {
                                localRootElement.Add(el);
                            }
                        }
                        // The merged cache is saved and closed. The caller gets only the new page,
                        // rewritten with its NewFlag attributes, not the whole stored list.
                        if(null != localRootElement){
                            localRootElement.SetAttributeValue("ifHasMore", ifHaveMore);
                            localStream.SetLength(0);
                            localDocument.Save(localStream);
                            localStream.Close();
                            temStream.SetLength(0);
                            newDoument.Save(temStream);
                            temStream.Position = 0;
                            return temStream;
                        }
                        else{
                            IsolatedStorageFileStream tem = new IsolatedStorageFileStream(localName, FileMode.Create, isolatedStorage);
                            newDoument.Save(tem);
                            tem.Position = 0;
                            return tem;//当前的直接返回
                        }
                    }//时间线
                    else
                    {
                        //上新或者下载更多的全部情况.
                        if (isTimeLine)
                        {
                            //接收到时间线之前(插入新频道)或之后(下滑获取)的数据.
                            if (setting.Contains(lastReqName))
                            {
                                // Every timeline refresh that finds a cache clears both flag keys.
                                // The full-page case below may store a new since_id right after.
                                setting.Remove(lastReqName);
                            }
                            if (setting.Contains(fromReqName))
                            {
                                setting.Remove(fromReqName);
                            }

                            // Fewer records than requested means the gap to the stored list is
                            // closed. Stored records lose their new mark and the response is
                            // prepended. With count 20 and 5 records returned, the loop runs from
                            // index 4 down to 0 with AddFirst, so response order is kept at the
                            // top. An empty response with a positive count also lands here and
                            // only clears the flags.
                            if (newCnt < state.count)
                            {
                                //间隔不大于count
                                //将本地记录的id全部对应加上NewFlag=false.
                                for (int i = 0; i < localSubElements.Count(); i++ )
                                {
                                    XElement lel = localSubElements.ElementAt(i);
                                    lel.SetAttributeValue("NewFlag", "false");
                                }

                                //将新获取记录头插入本地记录集合中
                                for (int i = newCnt- 1; i >= 0; i--)
                                {
                                    // Each record is flagged new before it is copied into the
                                    // stored root, so the copy carries the flag.
                                    XElement lel  = newSubElements.ElementAt(i);
                                    lel.SetAttributeValue("NewFlag", "true");
                                    localRootElement.AddFirst(lel);

                                }
                                // The caller receives the whole merged cache, newest records
                                // first, rather than just the response.
                                localRootElement.SetAttributeValue("ifHasMore", ifHaveMore);
                                localStream.SetLength(0);
                                localDocument.Save(localStream);
                                localStream.Position = 0;
                                return localStream;
                            }
                            else if (0 == newCnt)
                            {
                                //从后续的获取看,不存在间隔;或者啥都没有获得.无代表最新的id记录.
                                //本地记录的id全部对应加上NewFlag=false.
                                IEnumerable<XElement> ens = from el in localSubElements
                                                            select el;
                                foreach (XElement el in ens)
                                {
                                    el.SetAttributeValue("NewFlag", "false");
                                }
                                localRootElement.SetAttributeValue("ifHasMore", ifHaveMore);
                                localStream.SetLength(0);
                                localDocument.Save(localStream);
                                localStream.Position = 0;
                                return localStream;
                            }
                            else if (newCnt >= state.count)
                            {
                                //新获取的全部数据，放弃之前的(这里>表示若是从尾部不断获取时则一直到结束).
                                //如果是后序的获取为没有获取到更多返回空;
                                localStream.Close();
                                // A full page may leave a hole between the new records and the
                                // stored ones, so the stored file is closed, deleted and replaced
                                // by the response alone.
                                isolatedStorage.DeleteFile(localName);
                                IEnumerable<XElement> ens = from el in newSubElements
                                                            select el;
                                foreach (XElement el in ens)
                                {
                                    el.SetAttributeValue("NewFlag", "true");
                                }
                                // The refresh's since_id is remembered so a later load-more that
                                // walks down into older records can tell which of them are still
                                // newer than it.
                                if(null != state.sinceId && state.sinceId.Length > 0)
                                {
                                    if(setting.Contains(fromReqName))
                                    {
                                        // The indexer overwrites an existing entry; Add is used
                                        // only when the key is absent, since Add throws on an
                                        // existing key.
                                        setting[fromReqName] = state.sinceId;
                                    }
                                    else{
                                        setting.Add(fromReqName , state.sinceId);
                                    }
                                }
                                // As in the other replace paths, the caller gets the new cache
                                // file rewound to 0.
                                IsolatedStorageFileStream tem = new IsolatedStorageFileStream(localName, FileMode.Create, isolatedStorage);
                                newDoument.Save(tem);
                                tem.Position = 0;
                                return tem;

                            }
                            else
                            {
                                //已经不可能执行到这里了,之前没有获取到,之后为空也合法,之后不为空若不合法则更前.
                                
                                SinaBase.Logger.Warn("DealXmlRecord unexpect err.");
                                return null;
                            }

                        }
                        else if(!ifZeroInStorage){
                            //新获取的在后面,在本地记录的头部,当前并没有获取到所有记录.临时倒置插入.
                            for(int i = newCnt-1 ;i >= 0  ;i--)
                            {
                                // Reached by friends, fans, favorites, comments by blog id and
                                // contact users. Records are prepended from last to first so
                                // response order is kept at the head, and a stored record with the
                                // same id is removed first, so a refreshed item moves to the top
                                // instead of appearing twice.
                                XElement lel = newSubElements.ElementAt(i);
                                if(!isTempOrder)
                                {
                                    for(int j =0 ; j < localSubElements.Count() ;j ++)
                                    {
                                        XElement hel = localSubElements.ElementAt(j);
                                        // Ids are matched as strings, so "012" and "12" count as
                                        // different records.
                                        if(hel.Element("id").Value == lel.Element("id").Value)//等于
                                        {
                                            hel.Remove();
                                            break;
                                        }
                                    }
                                }
                                // AddFirst copies the element out of the response document,
                                // leaving newSubElements intact for the next index.
                                localRootElement.AddFirst(lel);
                            }
                            // The merged cache, now headed by the refreshed records, is saved and
                            // returned to the caller.
                            localRootElement.SetAttributeValue("ifHasMore", ifHaveMore);
                            localStream.SetLength(0);
                            localDocument.Save(localStream);
                            localStream.Position = 0;
                            return localStream;
                        }
                        else{
                            //刚才在存储记录中是最后时版本号未变动,直接返回
                            localRootElement.SetAttributeValue("ifHasMore", ifHaveMore);
                            // A refresh for USER_TIMELINE, COMMENTS_BYME, COMMENTS_TOME or
                            // MESSAGES_WITH with a cache: the stored records stay as they are,
                            // only ifHasMore is rewritten, and the caller receives the stored list
                            // rather than the response.
                            localStream.SetLength(0);
                            localDocument.Save(localStream);
                            localStream.Position = 0;
                            return localStream;
                        }
                    }//上新或下载更多的全部情况.
                }//时间上不连贯的信息.
                else
                {
                    // Types not in the merge list keep whatever file exists untouched. The
                    // response is rewound and returned unmerged.
                    if (null != localStream)
                    {
                        localStream.Close();
                    }
                    temStream.Position = 0;
                    return temStream;
                }
            }//全过程
            catch (Exception ex)
            {
                // The stored file handle is closed before the exception goes up, so the cache file
                // is not left locked; AsyncCallback's outer catch turns the exception into an
                // ErrorRes.
                SinaBase.Logger.Fatal("Err in DealXmlRecord:" + ex.Message);
                if (null != localStream)
                {
                    localStream.Close();
                }
                throw ex;
            }
        }

        private void AsyncCallback(RestRequest request, RestResponse response, object userState, NetDefine.ServiceType type, String requestID, StateInfo state, string queueID)
        {
            // The two listeners are independent: otherCallBack gets raw data and an error
            // category, insideCallBack gets deserialized objects. Both may run for the same
            // response, in that order.
            if (null != otherCallBack)
            {
                // The default category is success. The checks below go from the most general
                // network failure to server errors that have a body.
                string errCode = NetDefine.EErrCode.XSUCCESS;
                string specificCode = "";
                if (null != response.UnKnowException)
                {
                    // A request that produced no HTTP reply at all is reported as a network
                    // problem with no specific code.
                    errCode = NetDefine.EErrCode.NET_UNUSUAL;
                }
                else if (null != response.InnerException ||
                    (HttpStatusCode.OK != response.StatusCode))
                {
                    // A non-OK status or an inner exception with no body stays a network problem.
                    // A body means the server answered, so the category becomes SERVER_ERR and the
                    // body is searched for a specific code.
                    errCode = NetDefine.EErrCode.NET_UNUSUAL;
                    if (!string.IsNullOrEmpty(response.Content))
                    {
                        errCode = NetDefine.EErrCode.SERVER_ERR;
                        try
                        {
                            // For XML the error text is taken up to the first colon. Example: an
                            // error element with text "abc:detail" yields "abc"; text without a
                            // colon is used whole.
                            if (NetDefine.DataType.XML == state.dataType)
                            {
                                XElement root = XElement.Parse(response.Content);
                                XElement errorElement = root.Element("error");
                                if (null != errorElement)
                                {
                                    string tem = errorElement.Value;
                                    int nPos = tem.IndexOf(":");
                                    if (-1 != nPos)
                                    {
                                        tem = tem.Substring(0, nPos);
                                    }
                                    specificCode = tem;
                                }
                            }
                            else
                            {
                                // JSON is scanned as plain text rather than parsed. Example:
                                // {"error":"abc:detail"} — find "error", then the next colon, then
                                // the next quote (which opens the value), then the next colon; the
                                // characters between that quote and that colon give "abc".
                                int start = response.Content.IndexOf("\"error\"");//搜索
                                if (-1 != start)
                                {
                                    start = response.Content.IndexOf(":", start);
                                    if (-1 != start)
                                    {
                                        start = response.Content.IndexOf("\"", start);
                                        if (-1 != start)
                                        {
                                            int end = response.Content.IndexOf(":", start);
                                            if (-1 != end)
                                            {
                                                start++;
                                                specificCode = response.Content.Substring(start, end - start);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // A body that cannot be parsed keeps the SERVER_ERR category with an
                            // empty specific code.
                            SinaBase.Logger.Warn("web exception happend");
                        }
                    }
                }

                // The raw content and the content stream are passed as received, before any merge
                // or deserialization.
                otherCallBack(type,
                new otherCallbackResponse
                {
                    _requestID = requestID,
                    _queueID = queueID,
                    _errCode = errCode,
                    _specificCode = specificCode,
                    _content = response.Content,
                    _stream = response.ContentStream
                });
            }

            if (null != insideCallBack)
            {
                // These three values travel to the final insideCallBack call. If none of the
                // branches below assigns deResponse, that call is skipped.
                bool isSucess = false;
                bool ifHaveMore = false;
                object deResponse = null;
                try
                {
                    // No HTTP reply: the result is a NET_UNUSUAL ErrorRes and the queue entry is
                    // marked failed further down.
                    if (null != response.UnKnowException)
                    {
                        isSucess = false;
                        string errInfo = "网络异常";
                        deResponse = new NetDefine.ErrorRes { ErrCode = NetDefine.EErrCode.NET_UNUSUAL,ErrInfo = errInfo };
                        
                        SinaBase.Logger.Info(errInfo + "-ServerType:" + type.ToString());
                    }
                    else if (null != response.InnerException ||
                        (HttpStatusCode.OK != response.StatusCode))
                    {
                        // An HTTP error whose body is XML with error_code is deserialized straight
                        // into ErrorRes from the content stream.
                        isSucess = false;
                        NetDefine.ErrorRes tem = null;
                        try
                        {
                            XElement root = XElement.Parse(response.Content);
                            if(null != root.Element("error_code"))
                            {
                                XmlSerializer serializert = new XmlSerializer(typeof(NetDefine.ErrorRes));
                                tem = (NetDefine.ErrorRes)serializert.Deserialize(response.ContentStream);
                                deResponse = tem;
                            }
                        }
                        catch
                        {
                            // 对于502等情况本地进行解析
                            SinaBase.Logger.Info("web exception but Not xml,content:" + response.Content);
                            // A body that is not XML, such as a gateway error page, is turned into
                            // an ErrorRes here. It starts as NET_UNUSUAL and is refined below when
                            // there is a body.
                            tem = new NetDefine.ErrorRes();
                            tem.ErrCode = NetDefine.EErrCode.NET_UNUSUAL;

                            // 503 and 404 get their own codes. Any other body is URL-decoded and
                            // read as a query string. Example: "error=abc%3Adetail" decodes to
                            // "error=abc:detail", and cutting at the colon gives "abc". If there
                            // is no error key, the code becomes an empty string.
                            if( !string.IsNullOrEmpty(response.Content) )
                            {
                                if(HttpStatusCode.ServiceUnavailable == response.StatusCode)
                                {
                                    tem.ErrCode = NetDefine.EErrCode.NET_ERR503;
                                }
                                else if(HttpStatusCode.NotFound == response.StatusCode)
                                {
                                    tem.ErrCode = NetDefine.EErrCode.NET_ERR404;
                                }
                                else
                                {
                                    string jsonInfo = HttpUtility.UrlDecode(response.Content);
                                    tem.ErrCode = GetQueryParameter(jsonInfo, "error");
                                    int nPos = tem.ErrCode.IndexOf(":");
                                    if(-1 != nPos)
                                    {
                                        tem.ErrCode = tem.ErrCode.Substring(0, nPos);
                                    }
                                }
                            }
                            // ErrInfo carries the raw body so the caller can show or log it; with
                            // an empty body a fixed message is used instead.
                            tem.ErrInfo = string.IsNullOrEmpty(response.Content)?
                                "InnerException,may be no internet.":response.Content;
                            deResponse = tem;
                            SinaBase.Logger.Fatal(response.Content);
                        }
                    }
                    else
                    {
                        // INNERID_TO_OPEN is not XML-parsed here; its body is cut apart by string
                        // positions in the switch below.
                        if(NetDefine.ServiceType.INNERID_TO_OPEN == type)
                        {
                            isSucess = true;//特殊判断.
                        }
                        else
                        {
                            try
                            {
                                // A 200 reply can still carry an error. Public types signal it
                                // with error_code and are deserialized as ErrorRes; inner types,
                                // at or after InnBase, use errno and are deserialized as
                                // InnErrorRes.
                                XElement root = XElement.Parse(response.Content);
                                if(type < NetDefine.ServiceType.InnBase)
                                {
                                    if(null != root.Element("error_code"))
                                    {
                                        isSucess = false;
                                        NetDefine.ErrorRes tem = null;
                                        XmlSerializer serializert = new XmlSerializer(typeof(NetDefine.ErrorRes));
                                        tem = (NetDefine.ErrorRes)serializert.Deserialize(response.ContentStream);
                                        deResponse = tem;
                                    }
                                    else
                                    {
                                        isSucess = true;
                                    }
                                }
                                else
                                {
                                    if(null != root.Element("errno"))
                                    {
                                        isSucess = false;
                                        NetDefine.InnErrorRes tem = null;
                                        XmlSerializer serializert = new XmlSerializer(typeof(NetDefine.InnErrorRes));
                                        tem = (NetDefine.InnErrorRes)serializert.Deserialize(response.ContentStream);
                                        deResponse = tem;
                                    }
                                    else
                                    {
                                        isSucess = true;
                                    }
                                }
                            }
                            catch
                            {
                                // A 200 body that is not valid XML is reported as a failure that
                                // carries the raw body as ErrInfo.
                                SinaBase.Logger.Warn("exception in param");
                                isSucess = false;
                                deResponse = new NetDefine.ErrorRes { ErrCode = NetDefine.EErrCode.NET_UNUSUAL, ErrInfo = string.IsNullOrEmpty(response.Content) ? "InnerException,and invaild xml callback." : response.Content };
                            }
                        }
                    }
                    if (!isSucess)
                    {
                        // Failed responses mark their queue entry as not done, so the queued
                        // command stays pending for the caller to deal with.
                        DataMgr.getInstance().DoQueueID(queueID, false);
                    }
                    else
                    {
                        // xmlLock is held across the cache merge and the deserialization, so
                        // another holder of the same lock cannot read or write the cache files in
                        // between. lockTaken ensures Exit runs only if Enter actually took the
                        // lock.
                        bool lockTaken = false;
                        Stream deStream = null;
                        try
                        {
                            Monitor.Enter(DataMgr.getInstance().xmlLock, ref lockTaken);

                            int newCount = 0;
                            bool isRecorded = false;
                            // Types between InnerGenerBase and InnBase, plus FREE_LOOK through
                            // HOT_COMMENT inclusive, pass through the cache. Their result comes
                            // from the stream DealXmlRecord returns, which may be the merged file
                            // rather than the response.
                            if (
                                (type >= NetDefine.ServiceType.InnerGenerBase &&
                                type < NetDefine.ServiceType.InnBase) ||
                                (NetDefine.ServiceType.FREE_LOOK <= type &&
                                type <= NetDefine.ServiceType.HOT_COMMENT)
                                )//使用位置判断而不使用枚举的值
                            {
                                isRecorded = true;
                                deStream = DealXmlRecord(type, response.ContentStream, state, out ifHaveMore, out newCount);

                            }
                            else
                            {
                                // Every other type is deserialized directly from the response
                                // stream, with no caching and with ifHaveMore left false unless a
                                // case below sets it.
                                deStream = response.ContentStream;
                            }
                            // These three report more pages regardless of what DealXmlRecord
                            // decided.
                            if (type == NetDefine.ServiceType.FREE_LOOK ||
                                type == NetDefine.ServiceType.HOT_REPOST ||
                                type == NetDefine.ServiceType.HOT_COMMENT
                                )
                            {
                                ifHaveMore = true;
                            }

                            // The queue entry is marked done before deserialization. An exception
                            // in the switch is still reported to insideCallBack as a failure, but
                            // the entry stays marked done.
                            DataMgr.getInstance().DoQueueID(queueID, true);
                            XmlSerializer serializer = null;
                            // Each service type maps to one serializer type. A type with no case
                            // here leaves deResponse null, and the final check then skips
                            // insideCallBack for that response.
                            switch (type)
                            {
                                case NetDefine.ServiceType.VERIFY_CREDENTIALS:
                                    NetDefine.User user = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.User));
                                    user = (NetDefine.User)serializer.Deserialize(deStream);
                                    deResponse = user;
                                    break;

                                case NetDefine.ServiceType.INN_LOGIN:
                                    NetDefine.ResInnerUser innerUser = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.ResInnerUser));
                                    innerUser = (NetDefine.ResInnerUser)serializer.Deserialize(deStream);
                                    deResponse = innerUser;
                                    break;

                                case NetDefine.ServiceType.MODIFY_USERINFO:
                                    NetDefine.ModifyUserInfo modifyUserInfo = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.ModifyUserInfo));
                                    modifyUserInfo = (NetDefine.ModifyUserInfo)serializer.Deserialize(deStream);
                                    deResponse = modifyUserInfo;
                                    break;

                                case NetDefine.ServiceType.GET_VERSION:
                                    NetDefine.GetVersionRes getVersionInfo = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.GetVersionRes));
                                    getVersionInfo = (NetDefine.GetVersionRes)serializer.Deserialize(deStream);
                                    deResponse = getVersionInfo;
                                    break;

                                case NetDefine.ServiceType.GET_MAP_IMAGE:
                                    NetDefine.GetMapImageRes getMapImageInfo = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.GetMapImageRes));
                                    getMapImageInfo = (NetDefine.GetMapImageRes)serializer.Deserialize(deStream);
                                    deResponse = getMapImageInfo;
                                    break;

                                case NetDefine.ServiceType.GET_USERINFO_INNER:
                                    NetDefine.UserInfoInnerGet innerInfo = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.UserInfoInnerGet));
                                    innerInfo = (NetDefine.UserInfoInnerGet)serializer.Deserialize(deStream);
                                    deResponse = innerInfo;
                                    break;

                                case NetDefine.ServiceType.FREE_LOOK_OPEN:
                                case NetDefine.ServiceType.DAILYHOT_REPOST_OPEN:
                                case NetDefine.ServiceType.WEEKLYHOT_REPOST_OPEN:
                                case NetDefine.ServiceType.DAILYHOT_COMMENT_OPEN:
                                case NetDefine.ServiceType.WEEKLYHOT_COMMENT_OPEN:
                                case NetDefine.ServiceType.FRIENDS_TIMELINE:
                                case NetDefine.ServiceType.GROUP_TIMElINE:
                                case NetDefine.ServiceType.MENTIONS:
                                case NetDefine.ServiceType.USER_TIMELINE:
                                case NetDefine.ServiceType.REPOST_BY_ME:
                                case NetDefine.ServiceType.GET_FAVORITES:
                                    NetDefine.Statuses statuses = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Statuses));
                                    statuses = (NetDefine.Statuses)serializer.Deserialize(deStream);
                                    // Cached types report the server's count taken inside
                                    // DealXmlRecord; other types count the deserialized statuses,
                                    // and a missing list counts as zero.
                                    if (isRecorded)
                                    {
                                        statuses.newCount = newCount;//实际获取的数量
                                    }
                                    else
                                    {
                                        statuses.newCount = null == statuses.Status ? 0 : statuses.Status.Count();
                                    }
                                    deResponse = statuses;
                                    break;

                                case NetDefine.ServiceType.SEARCH__MESSAGE_STATUSES:
                                    NetDefine.BlogSearchResult userList = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.BlogSearchResult));
                                    userList = (NetDefine.BlogSearchResult)serializer.Deserialize(deStream);
                                    // A search page has more results unless it falls short of the
                                    // requested count by more than the tolerance. With count 20
                                    // and a tolerance of 4, 15 results gives 5 > 4, so there are
                                    // no more; 17 results gives 3, so there are more.
                                    if (null == userList || null == userList._statuses || null == userList._statuses.Status)
                                    {
                                        ifHaveMore = false;
                                    }
                                    else if (state.count - userList._statuses.Status.Count() > BroadMissNums(NetDefine.ServiceType.SEARCH__MESSAGE_STATUSES, state))
                                    {
                                        ifHaveMore = false;
                                    }
                                    else
                                    {
                                        ifHaveMore = true;
                                    }
                                    deResponse = userList;
                                    break;

                                case NetDefine.ServiceType.GET_FRIENDS:
                                case NetDefine.ServiceType.GET_FANS:
                                    NetDefine.UserInfo userInfo = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.UserInfo));
                                    userInfo = (NetDefine.UserInfo)serializer.Deserialize(deStream);
                                    deResponse = userInfo;
                                    break;

                                case NetDefine.ServiceType.MESSAGE_CONTACT_USERS:
                                    NetDefine.MessageContactUsers contactInfo = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.MessageContactUsers));
                                    contactInfo = (NetDefine.MessageContactUsers)serializer.Deserialize(deStream);
                                    deResponse = contactInfo;
                                    break;

                                case NetDefine.ServiceType.SEARCH_USER:
                                    NetDefine.UserSearchResult userSearch = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.UserSearchResult));
                                    userSearch = (NetDefine.UserSearchResult)serializer.Deserialize(deStream);
                                    if (null == userSearch || null == userSearch._users || null == userSearch._users.User)
                                    {
                                        ifHaveMore = false;
                                    }
                                    else if (state.count - userSearch._users.User.Count() > 3)
                                    {
                                        // User search uses a fixed tolerance of 3 instead of count
                                        // / 5: with count 20, 16 users leaves 4 > 3, so no more;
                                        // 17 users leaves 3, so more.
                                        ifHaveMore = false;
                                    }
                                    else
                                    {
                                        ifHaveMore = true;
                                    }
                                    deResponse = userSearch;
                                    break;

                                case NetDefine.ServiceType.AT_USERS:
                                    NetDefine.Suggestions suggest = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Suggestions));
                                    suggest = (NetDefine.Suggestions)serializer.Deserialize(deStream);
                                    deResponse = suggest;
                                    break;

                                case NetDefine.ServiceType.COMMENTS_TIMELINE:
                                case NetDefine.ServiceType.COMMENTS_BYME:
                                case NetDefine.ServiceType.COMMENTS_TOME:
                                case NetDefine.ServiceType.COMMENTS_BYID:
                                case NetDefine.ServiceType.COMMENTS_BYID_ORG:
                                    NetDefine.Comments comments = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Comments));
                                    comments = (NetDefine.Comments)serializer.Deserialize(deStream);
                                    deResponse = comments;
                                    break;

                                case NetDefine.ServiceType.FREE_LOOK:
                                case NetDefine.ServiceType.HOT_REPOST:
                                case NetDefine.ServiceType.HOT_COMMENT:
                                    NetDefine.Rss rss = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Rss));
                                    rss = (NetDefine.Rss)serializer.Deserialize(deStream);
                                    deResponse = rss;
                                    break;

                                case NetDefine.ServiceType.COMMENT_FOWARD_COUNT:
                                    NetDefine.Counts counts = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Counts));
                                    counts = (NetDefine.Counts)serializer.Deserialize(deStream);
                                    deResponse = counts;
                                    break;

                                case NetDefine.ServiceType.GET_UNREAD_MESSAGE:
                                    NetDefine.UnreadCount unread = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.UnreadCount));
                                    unread = (NetDefine.UnreadCount)serializer.Deserialize(deStream);
                                    deResponse = unread;
                                    break;

                                case NetDefine.ServiceType.GET_USER_INFO:
                                case NetDefine.ServiceType.FRIENDSHIP_CREATE:
                                case NetDefine.ServiceType.FRIENDSHIP_DESDROY:
                                    NetDefine.User us = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.User));
                                    us = (NetDefine.User)serializer.Deserialize(deStream);
                                    deResponse = us;
                                    break;

                                case NetDefine.ServiceType.RESET_COUNT:
                                    NetDefine.Result result = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Result));
                                    result = (NetDefine.Result)serializer.Deserialize(deStream);
                                    deResponse = result;
                                    break;

                                case NetDefine.ServiceType.UPLOAD_MESSAGE:
                                case NetDefine.ServiceType.UPLOAD_MESSAGE_PIC:
                                case NetDefine.ServiceType.GET_MESSAGE_BYID:
                                case NetDefine.ServiceType.ADD_FAVORITE:
                                case NetDefine.ServiceType.CANCLE_FAVORITE:
                                case NetDefine.ServiceType.REPOST_MESSAGE:
                                case NetDefine.ServiceType.DELETE_BLOG:
                                    NetDefine.Status status = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Status));
                                    status = (NetDefine.Status)serializer.Deserialize(deStream);
                                    deResponse = status;
                                    break;

                                case NetDefine.ServiceType.COMMENT_MESSAGE:
                                case NetDefine.ServiceType.REPLY_COMMENT:
                                case NetDefine.ServiceType.DELETE_COMMENT:
                                    NetDefine.Comment comment = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Comment));
                                    comment = (NetDefine.Comment)serializer.Deserialize(deStream);
                                    deResponse = comment;
                                    break;

                                case NetDefine.ServiceType.FRIENDSHIP_SHOW:
                                    NetDefine.RelationShip relationShip = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.RelationShip));
                                    relationShip = (NetDefine.RelationShip)serializer.Deserialize(deStream);
                                    deResponse = relationShip;
                                    break;

                                case NetDefine.ServiceType.FRIENDSHIP_EXIST:
                                    NetDefine.Friends friend = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Friends));
                                    friend = (NetDefine.Friends)serializer.Deserialize(deStream);
                                    deResponse = friend;
                                    break;

                                case NetDefine.ServiceType.DIRECT_MESSAGES:
                                case NetDefine.ServiceType.DIRECT_MESSAGES_SENT:
                                    NetDefine.DirectMessages directMessages = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.DirectMessages));
                                    directMessages = (NetDefine.DirectMessages)serializer.Deserialize(deStream);
                                    deResponse = directMessages;
                                    break;


                                case NetDefine.ServiceType.BATCH_DELETE_DIRECT_MESSAGE:
                                case NetDefine.ServiceType.MESSAGES_WITH:
                                    NetDefine.DirectMessagesWith directMessages_With = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.DirectMessagesWith));
                                    directMessages_With = (NetDefine.DirectMessagesWith)serializer.Deserialize(deStream);
                                    deResponse = directMessages_With;
                                    break;

                                case NetDefine.ServiceType.SEND_DIRECT_MESSAGE:
                                    NetDefine.DirectMessage directMessage = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.DirectMessage));
                                    directMessage = (NetDefine.DirectMessage)serializer.Deserialize(deStream);
                                    deResponse = directMessage;
                                    break;

                                case NetDefine.ServiceType.HOURLYHOT_TRENDS_OPEN:
                                case NetDefine.ServiceType.DAILYHOT_TRENDS_OPEN:
                                case NetDefine.ServiceType.WEEKLYHOT_TRENDS_OPEN:
                                    NetDefine.HotTrends hotTrends = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.HotTrends));
                                    hotTrends = (NetDefine.HotTrends)serializer.Deserialize(deStream);
                                    deResponse = hotTrends;
                                    break;

                                case NetDefine.ServiceType.INNERID_TO_OPEN:
                                    {
                                        // The id is the text between the last two double quotes of
                                        // the raw body. Example: {"x":"abc"} is cut before its
                                        // last quote, giving {"x":"abc, and then after the
                                        // previous quote, giving abc. A body with no quote makes
                                        // Substring throw, and the outer catch turns that into an
                                        // ErrorRes.
                                        string innerIDToOpenID = response.Content;
                                        innerIDToOpenID = innerIDToOpenID.Substring(0, innerIDToOpenID.LastIndexOf("\""));
                                        int secondLast = innerIDToOpenID.LastIndexOf("\"") + 1;//若是xml则此处不必拼
                                        innerIDToOpenID = innerIDToOpenID.Substring(secondLast);

                                        deResponse = new NetDefine.ReturnID() { ID = innerIDToOpenID };
                                    }
                                    break;

                                case NetDefine.ServiceType.URL_CONVERT:
                                    // The body is parsed once as an XElement only to see whether
                                    // it has a result element, which decides between the
                                    // short-to-long and long-to-short result types; the real
                                    // deserialization then reads the stream.
                                    XElement el = XElement.Parse(response.Content);

                                    if (null != el.Element("result"))
                                    {
                                        NetDefine.UrlConvertStoL urlConvertSToL = null;
                                        serializer = new XmlSerializer(typeof(NetDefine.UrlConvertStoL));
                                        urlConvertSToL = (NetDefine.UrlConvertStoL)serializer.Deserialize(deStream);
                                        deResponse = urlConvertSToL;
                                    }
                                    else
                                    {
                                        NetDefine.UrlConvertLtoS urlConvertLToS = null;
                                        serializer = new XmlSerializer(typeof(NetDefine.UrlConvertLtoS));
                                        urlConvertLToS = (NetDefine.UrlConvertLtoS)serializer.Deserialize(deStream);
                                        deResponse = urlConvertLToS;
                                    }
                                    break;
                                case NetDefine.ServiceType.GROUP_LIST:
                                    NetDefine.GroupListRes groupList = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.GroupListRes));
                                    groupList = (NetDefine.GroupListRes)serializer.Deserialize(deStream);
                                    deResponse = groupList;
                                    break;
                                case NetDefine.ServiceType.GET_TRENDS:
                                    NetDefine.GetTrendRes trendRes = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.GetTrendRes));
                                    trendRes = (NetDefine.GetTrendRes)serializer.Deserialize(deStream);

                                    //ifHaveMore只关于基础判断
                                    if (null == trendRes || null == trendRes.trends)
                                    {
                                        ifHaveMore = false;
                                    }
                                    else if(state.count - trendRes.trends.Count() > BroadMissNums(NetDefine.ServiceType.GET_TRENDS, state))
                                    {
                                        ifHaveMore = false;
                                    }
                                    else
                                    {
                                        ifHaveMore = true;
                                    }
                                    deResponse = trendRes;
                                    break;
                                case NetDefine.ServiceType.FOLLOW_TREND:
                                    NetDefine.TopicId topicId = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.TopicId));
                                    topicId = (NetDefine.TopicId)serializer.Deserialize(deStream);
                                    deResponse = topicId;
                                    break;
                                case NetDefine.ServiceType.DESTORY_TRENDS:
                                    NetDefine.Result destroyResult = null;
                                    serializer = new XmlSerializer(typeof(NetDefine.Result));
                                    destroyResult = (NetDefine.Result)serializer.Deserialize(deStream);
                                    deResponse = destroyResult;
                                    break;
                            }
                            // The stream is closed as soon as deserialization ends. The finally
                            // block closes it again on every path and then releases xmlLock if it
                            // was taken.
                            deStream.Close();
                        }
                        finally
                        {
                            if (null != deStream) deStream.Close();
                            if (lockTaken) Monitor.Exit(DataMgr.getInstance().xmlLock);
                        }
                    }
                }
                catch (Exception ee)
                {
                    // Any exception from parsing, from the cache merge or from the serializers
                    // ends up here as a failed ErrorRes that carries the exception message, or a
                    // fixed text when the message is empty.
                    NetDefine.ErrorRes tem = new NetDefine.ErrorRes();
                    if (null != ee.Message &&
                        ee.Message.Length > 0)
                    {
                        tem.ErrInfo = ee.Message;
                    }
                    else
                    {
                        tem.ErrInfo = "处理返回数据时异常";
                    }
                    deResponse = tem;
                    isSucess = false;
                    SinaBase.Logger.Fatal("!Err in AsyncCallback,Exception:" + tem.ErrInfo + "-ServerType:" + type);
                }
                try
                {
                    // The response is disposed before the listener runs. deResponse is already
                    // fully built from the stream, so nothing the listener receives depends on the
                    // response object.
                    response.Dispose();
                    if ( deResponse != null && null != insideCallBack)
                    {
                        // state.ifMore tells the listener whether this was a load-more request, so
                        // it can append rather than replace.
                        insideCallBack(type, requestID, queueID ,isSucess, deResponse, ifHaveMore,state.ifMore);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by the listener itself are logged with their stack trace
                    // and not passed on, so a faulty handler cannot break the network layer.
                    SinaBase.Logger.Fatal("ResponseCallBack err:" + ex.Message + "-ServerType"+type);
                    SinaBase.Logger.Fatal(ex.StackTrace);
                }
            }
        }

        public void NetStopRequest()
        {
            SinaBase.Logger.Info("Stop NetRequest.");
            // Only the client from the latest NetRequest call is stopped; requests started before
            // it keep running.
            if (null != ctlNetStop)
            {
                ctlNetStop.StopRequest();
            }
        }

        /// <summary>
        /// Checks that data has the command class expected for the type and builds the path and
        /// parameters. It then saves outgoing queued commands, builds the paging state and starts
        /// the request. It returns true once the request is started; the result arrives later
        /// through the callbacks. A false return means nothing was sent, and most false paths also
        /// report XPARAM_ERR through CondErrCallback.
        /// </summary>
        public bool NetRequest(NetDefine.ServiceType type, NetDefine.CmdBase data, NetDefine.DataType dataType = NetDefine.DataType.XML)
        {
            RestClient rc = new RestClient();
            // ctlNetStop is replaced before validation, so even a request that is then rejected
            // becomes the one NetStopRequest targets.
            ctlNetStop = rc;
            RestRequest rr = new RestRequest();
            // Responses are requested gzip-compressed and decoded as UTF-8; the user agent comes
            // from a shared helper.
            rr.DecompressionMethods = Hammock.Silverlight.Compat.DecompressionMethods.GZip;
            rr.Encoding = Encoding.UTF8;
            rr.UserAgent = TalnenexTool.GetUserAgent();
            StateInfo _state = null;


            // Reports a rejected call synchronously through both listeners with XPARAM_ERR. When
            // data is null, the request and queue ids are empty and isMore is false.
            Action<string> CondErrCallback = delegate(string message)
            {
                if (null != otherCallBack)
                {
                    otherCallBack(type,
                    new otherCallbackResponse
                    {
                        _requestID = (null != data) ? data.requestId : "",
                        _queueID = (null != data) ? data._queueId : "",
                        _errCode = NetDefine.EErrCode.XPARAM_ERR,
                        _specificCode = "",
                        _content = message,
                        _stream = null
                    });
                }
                if (null != insideCallBack)
                {
                    NetDefine.ErrorRes deResponse = new NetDefine.ErrorRes
                    {
                        ErrCode = NetDefine.EErrCode.XPARAM_ERR,
                        ErrInfo = message
                    };
                    insideCallBack(type, (null != data) ? data.requestId : "", (null != data) ? data._queueId : "", false, deResponse,false, (null != data) ? data.isMore : false);
                }
                return;
            };
            
            // isAuth starts true and can be cleared only for the count lookup and the open hot and
            // trend types. All other public types are always signed.
            bool isAuth = true;
            if (type == NetDefine.ServiceType.COMMENT_FOWARD_COUNT ||
                type == NetDefine.ServiceType.FREE_LOOK_OPEN ||
                type == NetDefine.ServiceType.DAILYHOT_REPOST_OPEN ||
                type == NetDefine.ServiceType.WEEKLYHOT_REPOST_OPEN ||
                type == NetDefine.ServiceType.DAILYHOT_COMMENT_OPEN ||
                type == NetDefine.ServiceType.WEEKLYHOT_COMMENT_OPEN ||
                type == NetDefine.ServiceType.HOURLYHOT_TRENDS_OPEN ||
                type == NetDefine.ServiceType.DAILYHOT_TRENDS_OPEN ||
                type == NetDefine.ServiceType.WEEKLYHOT_TRENDS_OPEN
                )
            {
                if (type == NetDefine.ServiceType.COMMENT_FOWARD_COUNT)
                {
                    // For the count lookup the caller decides about signing through
                    // BatchCmd.isAuth; a command of another class is rejected at once.
                    NetDefine.BatchCmd tem = data as NetDefine.BatchCmd;
                    if (null == tem)
                    {
                        CondErrCallback("param data type error.");
                        return false;
                    }
                    isAuth = tem.isAuth;
                }
                else if (null != data && !string.IsNullOrEmpty(data.acessToken))
                {
                    isAuth = true;
                }
                else
                {
                    // The open hot and trend types are signed when a token exists, either on the
                    // command or in the current account, and go unsigned otherwise.
                    string acessToken = "";
                    string accessTokenSecret = "";
                    DataMgr.getInstance().GetCurrentTokenInfo(out acessToken, out accessTokenSecret);
                    if (!string.IsNullOrEmpty(acessToken))
                    {
                        isAuth = true;
                    }
                    else
                    {
                        isAuth = false;
                    }
                }
            }
            // Public types with isAuth are signed with OAuth 1.0. Inner types and unsigned open
            // types fall to the else branch, which sends empty basic credentials and the app key
            // as "source".
            if (type < NetDefine.ServiceType.InnBase && false != isAuth)
            {
                string acessToken = "";
                string accessTokenSecret = "";

                // A command's own token is used only when both the token and its secret are
                // present. Otherwise the current account's pair is read from DataMgr.
                if(null != data && 
                    !string.IsNullOrEmpty (data.acessToken )&&
                    !string.IsNullOrEmpty (data.accessTokenSecret))
                {
                    acessToken = data.acessToken;
                    accessTokenSecret = data.accessTokenSecret;
                }
                else{
                    DataMgr.getInstance().GetCurrentTokenInfo(out acessToken, out accessTokenSecret);
                }

                // A signed request needs a token. Without one the call is rejected before anything
                // is sent.
                if (string.IsNullOrEmpty(acessToken))
                {
                    SinaBase.Logger.Fatal("AccessToken is null,logic must be wrong.");
                    CondErrCallback("AccessToken is null.");
                    return false;
                }
                // HMAC-SHA1 signature in the Authorization header, built from the app key and
                // secret together with the user's token pair.
                credentials = new OAuthCredentials
                {
                    Type = OAuthType.ProtectedResource,
                    SignatureMethod = OAuthSignatureMethod.HmacSha1,
                    ParameterHandling = OAuthParameterHandling.HttpAuthorizationHeader,
                    ConsumerKey = ServiceData.AppKey,
                    ConsumerSecret = ServiceData.AppSecret,
                    Token = acessToken,
                    TokenSecret = accessTokenSecret,
                    Version = "1.0"
                };
            }
            else
            {
                credentials = new BasicAuthCredentials
                {
                    Username = "",
                    Password = ""
                };
                // Unsigned and inner requests identify the app through the source parameter
                // instead of a signature.
                rr.AddParameter("source", ServiceData.AppKey);
            }

            rr.Credentials = credentials;

            string format;
            // The suffix is appended to every public path below. The inner-API paths are fixed
            // .php endpoints and ignore it.
            if (NetDefine.DataType.XML == dataType)
            {
                format = ".xml";
            }
            else
            {
                format = ".json";
            }

            // VERIFY_CREDENTIALS needs no command object; AuthVerify calls it with null data, so
            // the token comes from the current account.
            if (type == NetDefine.ServiceType.VERIFY_CREDENTIALS)
            {
                rr.Path = "/account/verify_credentials" + format;
                rr.Method = WebMethod.Get;
            }
            else if (type == NetDefine.ServiceType.GET_USER_INFO)
            {
                rr.Path = "/users/show" + format;
                rr.Method = WebMethod.Get;

                // The branches below share one pattern: cast data to the expected command class,
                // reject a mismatch, then add each field only when it is non-empty, so the
                // server's defaults apply to anything left blank.
                NetDefine.FriendShip cmd = data as NetDefine.FriendShip;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter(@"user_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter(@"screen_name", cmd._screenName);
                }
            }
            else if (type == NetDefine.ServiceType.GET_FRIENDS)
            {
                //friends关注用户列表的微博,followers 粉丝
                rr.Path = "/statuses/friends" + format;
                rr.Method = WebMethod.Get;

                // Friends and followers share the command class and parameters and differ only in
                // path; the cursor field drives cursor paging.
                NetDefine.GetFriends_Fans cmd = data as NetDefine.GetFriends_Fans;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter(@"user_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter(@"screen_name", cmd._screenName);
                }
                if (cmd._cursor.Length > 0)
                {
                    rr.AddParameter(@"cursor", cmd._cursor);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter(@"count", cmd._count);
                }

            }
            else if (type == NetDefine.ServiceType.GET_FANS)
            {
                //friends关注用户列表的微博,followers 粉丝
                rr.Path = "/statuses/followers" + format;
                rr.Method = WebMethod.Get;

                NetDefine.GetFriends_Fans cmd = data as NetDefine.GetFriends_Fans;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter(@"user_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter(@"screen_name", cmd._screenName);
                }
                if (cmd._cursor.Length > 0)
                {
                    rr.AddParameter(@"cursor", cmd._cursor);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter(@"count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.GET_FAVORITES)
            {
                rr.Path = "/favorites" + format;
                rr.Method = WebMethod.Get;

                // Favorites are paged by page number only; ParaStateInfo fixes count at 20 for
                // this type.
                NetDefine.GetFavorite cmd = data as NetDefine.GetFavorite;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter(@"page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.ADD_FAVORITE)//收藏微博
            {
                rr.Path = "/favorites/create" + format;
                rr.Method = WebMethod.Post;

                NetDefine.BlogID cmd = data as NetDefine.BlogID;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._blogID.Length > 0)
                {
                    rr.AddParameter("id", cmd._blogID);
                }
            }
            else if (type == NetDefine.ServiceType.CANCLE_FAVORITE)//移除收藏
            {
                // The id must be checked here because it becomes part of the path rather than a
                // parameter.
                NetDefine.BlogID cmd = data as NetDefine.BlogID;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._blogID.Length == 0)
                {
                    CondErrCallback("_blogID length is zero.");
                    return false;
                }
                rr.Path = "/favorites/destroy/" + cmd._blogID + format;
                rr.Method = WebMethod.Post;
            }
            else if (type == NetDefine.ServiceType.UPLOAD_MESSAGE)//文字微博
            {
                // Text posts send status together with the optional reply id, coordinates and
                // annotations as ordinary parameters.
                NetDefine.UploadMessage cmd = null;
                if (data is NetDefine.UploadMessage)
                {
                    cmd = data as NetDefine.UploadMessage;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/update" + format;
                rr.Method = WebMethod.Post;

                if (cmd._status.Length > 0)
                {
                    rr.AddParameter("status", cmd._status);
                }
                if (cmd._ReplyId.Length > 0)
                {
                    rr.AddParameter("in_reply_to_status_id", cmd._ReplyId);
                }
                if (cmd._lat.Length > 0)
                {
                    rr.AddParameter("lat", cmd._lat);
                }
                if (cmd._long.Length > 0)
                {
                    rr.AddParameter("long", cmd._long);
                }
                if (cmd._annotations.Length > 0)
                {
                    rr.AddParameter("annotations", cmd._annotations);
                }
            }
            else if (type == NetDefine.ServiceType.UPLOAD_MESSAGE_PIC)//图片微博
            {
                NetDefine.UploadPic cmd = null;
                if (data is NetDefine.UploadPic)
                {
                    cmd = data as NetDefine.UploadPic;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/upload" + format;
                rr.Method = WebMethod.Post;
                // AddField and AddFile make a multipart body. The status field is added even when
                // it is empty, and the coordinates only when present.
                rr.AddField("status", cmd._messageText);
                if (cmd._lat.Length > 0)
                {
                    rr.AddField("lat", cmd._lat);
                }
                if (cmd._long.Length > 0)
                {
                    rr.AddField("long", cmd._long);
                }
                // The picture must be an existing file in isolated storage. The request object is
                // simply abandoned when the check fails.
                if (cmd._picPath.Length == 0)
                {
                    CondErrCallback("_picPath is null.");
                    return false;
                }
                IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                if (!isolatedStorage.FileExists(cmd._picPath))
                {
                    CondErrCallback("_picPath is not exist.");
                    return false;
                }
                string extension = Path.GetExtension(cmd._picPath);
                string picName = Path.GetFileName(cmd._picPath);
                // The MIME type is chosen from the extension only: .png in any letter case is sent
                // as image/png and everything else as image/jpeg.
                if (string.Equals(".png", extension, StringComparison.OrdinalIgnoreCase))
                {
                    rr.AddFile("pic", picName, cmd._picPath, "image/png");
                }
                else
                {
                    rr.AddFile("pic", picName, cmd._picPath, "image/jpeg");
                }
                //由此根据扩展名设置文件类型.
            }
            else if (type == NetDefine.ServiceType.GET_MESSAGE_BYID)//通过ID获取微博.3.5获取微博内容
            {
                NetDefine.BlogID cmd = data as NetDefine.BlogID;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._blogID.Length == 0)
                {
                    CondErrCallback("blogID length is zero.");
                    return false;
                }
                // The status id goes into the path, for example "/statuses/show/123.xml".
                rr.Path = string.Format("/statuses/show/{0}{1}", cmd._blogID, format);
                rr.Method = WebMethod.Get;
            }
            else if (type == NetDefine.ServiceType.DELETE_BLOG)//通过ID删除微博
            {
                NetDefine.BlogID cmd = data as NetDefine.BlogID;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._blogID.Length == 0)
                {
                    return false;
                }
                rr.Path = "/statuses/destroy/" + cmd._blogID + format;
                rr.Method = WebMethod.Post;
            }
            else if (type == NetDefine.ServiceType.FRIENDS_TIMELINE)
            {
                NetDefine.FriendTimeline cmd = null;
                if (data is NetDefine.FriendTimeline)
                {
                    cmd = data as NetDefine.FriendTimeline;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // The timeline branches pass since_id, max_id, count and page through unchanged.
                // ParaStateInfo reads the same fields again to build the paging state.
                rr.Path = "/statuses/friends_timeline" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
                if (cmd._baseApp.Length > 0)
                {
                    rr.AddParameter("base_app", cmd._baseApp);
                }
                if (cmd._feature.Length > 0)
                {
                    rr.AddParameter("feature", cmd._feature);
                }
            }
            else if (type == NetDefine.ServiceType.USER_TIMELINE)
            {
                NetDefine.UserTimeline cmd = null;
                if (data is NetDefine.UserTimeline)
                {
                    cmd = data as NetDefine.UserTimeline;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/user_timeline" + format;
                rr.Method = WebMethod.Get;
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter("user_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter("screen_name", cmd._screenName);
                }
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
                if (cmd._baseApp.Length > 0)
                {
                    rr.AddParameter("base_app", cmd._baseApp);
                }
                if (cmd._feature.Length > 0)
                {
                    rr.AddParameter("feature", cmd._feature);
                }
            }
            else if (type == NetDefine.ServiceType.MENTIONS)
            {
                NetDefine.NormalMessages cmd = null;
                if (data is NetDefine.NormalMessages)
                {
                    cmd = data as NetDefine.NormalMessages;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/mentions" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.COMMENT_MESSAGE)
            {
                NetDefine.Reply_Comment cmd = null;
                if (data is NetDefine.Reply_Comment)
                {
                    cmd = data as NetDefine.Reply_Comment;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/comment" + format;
                rr.Method = WebMethod.Post;
                if (cmd._blogID.Length > 0)
                {
                    rr.AddParameter("id", cmd._blogID);
                }
                if (cmd._commentText.Length > 0)
                {
                    rr.AddParameter("comment", cmd._commentText);
                }
                // The comment request sends comment_ori and is_repost every time, as "1" or "0"
                // taken from the two booleans, while cid is sent only when set.
                if( null != cmd._cid && cmd._cid.Length > 0)
                {
                    rr.AddParameter("cid", cmd._cid);
                }
                if (cmd._withoutMention.Length > 0)
                {
                    rr.AddParameter("without_mention", cmd._withoutMention);
                }
                if (cmd._ifToOrg)
                {
                    rr.AddParameter("comment_ori", "1");
                }
                else
                {
                    rr.AddParameter("comment_ori", "0");
                }

                if (cmd._ifRepost)
                {
                    rr.AddParameter("is_repost", "1");
                }
                else
                {
                    rr.AddParameter("is_repost", "0");
                }
            }
            else if (type == NetDefine.ServiceType.REPLY_COMMENT)
            {
                NetDefine.Reply_Comment cmd = null;
                if (data is NetDefine.Reply_Comment)
                {
                    cmd = data as NetDefine.Reply_Comment;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // Replies to a comment send cid and without_mention only when they are non-empty.
                rr.Path = "/statuses/reply" + format;
                rr.Method = WebMethod.Post;
                if (cmd._blogID.Length > 0)
                {
                    rr.AddParameter("id", cmd._blogID);
                }
                if (cmd._commentText.Length > 0)
                {
                    rr.AddParameter("comment", cmd._commentText);
                }
                if (cmd._cid.Length > 0)
                {
                    rr.AddParameter("cid", cmd._cid);
                }
                if (cmd._withoutMention.Length > 0)
                {
                    rr.AddParameter("without_mention", cmd._withoutMention);
                }
            }
            else if (type == NetDefine.ServiceType.COMMENTS_TIMELINE)
            {
                NetDefine.NormalMessages cmd = null;
                if (data is NetDefine.NormalMessages)
                {
                    cmd = data as NetDefine.NormalMessages;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/comments_timeline" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.COMMENTS_BYME)
            {
                NetDefine.NormalMessages cmd = null;
                if (data is NetDefine.NormalMessages)
                {
                    cmd = data as NetDefine.NormalMessages;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/comments_by_me" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.COMMENTS_TOME)
            {
                NetDefine.NormalMessages cmd = null;
                if (data is NetDefine.NormalMessages)
                {
                    cmd = data as NetDefine.NormalMessages;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/comments_to_me" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.COMMENTS_BYID || type == NetDefine.ServiceType.COMMENTS_BYID_ORG)
            {
                NetDefine.CommentByID cmd = null;
                if (data is NetDefine.CommentByID)
                {
                    cmd = data as NetDefine.CommentByID;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                // COMMENTS_BYID and COMMENTS_BYID_ORG build the same request; only the cache
                // handling differs by type.
                rr.Path = "/statuses/comments" + format;
                rr.Method = WebMethod.Get;
                if (cmd._blogID.Length > 0)
                {
                    rr.AddParameter("id", cmd._blogID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.SEND_DIRECT_MESSAGE)
            {
                NetDefine.SendDirectMessage cmd = null;
                if (data is NetDefine.SendDirectMessage)
                {
                    cmd = data as NetDefine.SendDirectMessage;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // A direct message takes the text plus either a user id or a screen name; both are
                // sent if both are set.
                rr.Path = "/direct_messages/new" + format;
                rr.Method = WebMethod.Post;
                if (cmd._messageText.Length > 0)
                {
                    rr.AddParameter("text", cmd._messageText);
                }
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter("user_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter("screen_name", cmd._screenName);
                }
            }
            else if (type == NetDefine.ServiceType.DIRECT_MESSAGES)
            {
                NetDefine.NormalMessages cmd = null;
                if (data is NetDefine.NormalMessages)
                {
                    cmd = data as NetDefine.NormalMessages;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/direct_messages" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.DIRECT_MESSAGES_SENT)
            {
                NetDefine.NormalMessages cmd = null;
                if (data is NetDefine.NormalMessages)
                {
                    cmd = data as NetDefine.NormalMessages;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/direct_messages/sent" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.COMMENT_FOWARD_COUNT)
            {
                NetDefine.BatchCmd cmd = null;
                if (data is NetDefine.BatchCmd)
                {
                    cmd = data as NetDefine.BatchCmd;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/counts" + format;
                rr.Method = WebMethod.Get;
                // A null id array is refused without any callback. An empty array sends an empty
                // ids value.
                if (null == cmd.idsArray)
                {
                    return false;
                }
                // Ids are joined with commas and no trailing comma: ["1","2","3"] becomes "1,2,3".
                string ids = "";
                for (int i = 0; i < cmd.idsArray.Length; i++)
                {
                    ids += cmd.idsArray[i];
                    if (i < cmd.idsArray.Length - 1)
                    {
                        ids += ",";
                    }
                }
                rr.AddParameter("ids", ids);
            }
            else if (type == NetDefine.ServiceType.BATCH_DELETE_DIRECT_MESSAGE)
            {
                NetDefine.BatchCmd cmd = null;
                if (data is NetDefine.BatchCmd)
                {
                    cmd = data as NetDefine.BatchCmd;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/direct_messages/destroy_batch" + format;
                rr.Method = WebMethod.Post;
                // The batch delete has the same join but reports a null array through
                // CondErrCallback. GeniusRequest splits larger sets into batches of at most 20
                // before reaching this branch.
                if (null == cmd || null == cmd.idsArray)
                {
                    CondErrCallback("idsArray is null.");
                    return false;
                }
                string ids = "";
                for (int i = 0; i < cmd.idsArray.Length; i++)
                {
                    ids += cmd.idsArray[i];
                    if (i < cmd.idsArray.Length - 1)
                    {
                        ids += ",";
                    }
                }
                rr.AddParameter("ids", ids);
            }
            else if (type == NetDefine.ServiceType.SEARCH_USER)
            {
                NetDefine.SearchUser cmd = null;
                if (data is NetDefine.SearchUser)
                {
                    cmd = data as NetDefine.SearchUser;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                // User search forwards every non-empty filter field under its own parameter name,
                // with the keyword sent as q.
                rr.Path = "/users/search" + format;
                rr.Method = WebMethod.Get;
                if (cmd._keyWord.Length > 0)
                {
                    rr.AddParameter("q", cmd._keyWord);
                }
                if (cmd._sNick.Length > 0)
                {
                    rr.AddParameter("snick", cmd._sNick);
                }
                if (cmd._sDomain.Length > 0)
                {
                    rr.AddParameter("sdomain", cmd._sDomain);
                }
                if (cmd._sIntro.Length > 0)
                {
                    rr.AddParameter("sintro", cmd._sIntro);
                }
                if (cmd._province.Length > 0)
                {
                    rr.AddParameter("province", cmd._province);
                }
                if (cmd._city.Length > 0)
                {
                    rr.AddParameter("city", cmd._city);
                }
                if (cmd._gender.Length > 0)
                {
                    rr.AddParameter("gender", cmd._gender);
                }
                if (cmd._comorsch.Length > 0)
                {
                    rr.AddParameter("comorsch", cmd._comorsch);
                }
                if (cmd._sort.Length > 0)
                {
                    rr.AddParameter("sort", cmd._sort);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._callBack.Length > 0)
                {
                    rr.AddParameter("callback", cmd._callBack);
                }
                if (cmd._base_app.Length > 0)
                {
                    rr.AddParameter("base_app", cmd._base_app);
                }
            }
            else if (type == NetDefine.ServiceType.AT_USERS)
            {
                NetDefine.AtUsers cmd = null;
                if (data is NetDefine.AtUsers)
                {
                    cmd = data as NetDefine.AtUsers;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/search/suggestions/at_users" + format;
                rr.Method = WebMethod.Get;
                if (cmd._keyword.Length > 0)
                {
                    rr.AddParameter("q", cmd._keyword);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._range.Length > 0)
                {
                    rr.AddParameter("range", cmd._range);
                }
                if (cmd._type.Length > 0)
                {
                    rr.AddParameter("type", cmd._type);
                }
            }
            else if (type == NetDefine.ServiceType.SEARCH__MESSAGE_STATUSES)
            {
                NetDefine.SearchMessage cmd = null;
                if (data is NetDefine.SearchMessage)
                {
                    cmd = data as NetDefine.SearchMessage;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/statuses/search" + format;
                rr.Method = WebMethod.Get;
                if (cmd._q.Length > 0)
                {
                    rr.AddParameter("q", cmd._q);
                }
                if (cmd._filter_ori.Length > 0)
                {
                    rr.AddParameter("filter_ori", cmd._filter_ori);
                }
                if (cmd._filter_pic.Length > 0)
                {
                    rr.AddParameter("filter_pic", cmd._filter_pic);
                }
                if (cmd._fuid.Length > 0)
                {
                    rr.AddParameter("fuid", cmd._fuid);
                }
                if (cmd._province.Length > 0)
                {
                    rr.AddParameter("province", cmd._province);
                }
                if (cmd._city.Length > 0)
                {
                    rr.AddParameter("city", cmd._city);
                }
                if (cmd._starttime.Length > 0)
                {
                    rr.AddParameter("starttime", cmd._starttime);
                }
                if (cmd._endtime.Length > 0)
                {
                    rr.AddParameter("endtime", cmd._endtime);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._needcount.Length > 0)
                {
                    rr.AddParameter("needcount", cmd._needcount);
                }
                if (cmd._base_app.Length > 0)
                {
                    rr.AddParameter("base_app", cmd._base_app);
                }
            }
            else if (type == NetDefine.ServiceType.FREE_LOOK ||
                type == NetDefine.ServiceType.HOT_REPOST ||
                type == NetDefine.ServiceType.HOT_COMMENT)
            {
                NetDefine.HotMessage cmd = null;
                if (data is NetDefine.HotMessage)
                {
                    cmd = data as NetDefine.HotMessage;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // The three hot lists share one inner endpoint and differ only in the cat value
                // chosen by type.
                rr.Path = "/interface/f/ttt/v3/getnewslist.php";
                rr.Method = WebMethod.Get;
                if (cmd._gsid.Length > 0)
                {
                    rr.AddParameter("gsid", cmd._gsid);
                }
                if (cmd._picsize.Length > 0)
                {
                    rr.AddParameter("picsize", cmd._picsize);
                }
                if (NetDefine.ServiceType.FREE_LOOK == type)
                {
                    rr.AddParameter("cat", "1");
                }
                else if (NetDefine.ServiceType.HOT_REPOST == type)
                {
                    rr.AddParameter("cat", "2");
                }
                else
                {
                    rr.AddParameter("cat", "8");
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
                if (cmd._pagesize.Length > 0)
                {
                    rr.AddParameter("pagesize", cmd._pagesize);
                }
            }
            else if (type == NetDefine.ServiceType.REPOST_MESSAGE)
            {
                NetDefine.RepostMessage cmd = null;
                if (data is NetDefine.RepostMessage)
                {
                    cmd = data as NetDefine.RepostMessage;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                // A repost sends the original id, optional text and is_comment. The result is
                // deserialized as a Status.
                rr.Path = "/statuses/repost" + format;
                rr.Method = WebMethod.Post;
                if (cmd._blogID.Length > 0)
                {
                    rr.AddParameter("id", cmd._blogID);
                }
                if (cmd._messageText.Length > 0)
                {
                    rr.AddParameter("status", cmd._messageText);
                }
                if (cmd._isComment.Length > 0)
                {
                    rr.AddParameter("is_comment", cmd._isComment);
                }
            }
            else if (type == NetDefine.ServiceType.REPOST_BY_ME)
            {
                NetDefine.NormalMessages cmd = null;
                if (data is NetDefine.NormalMessages)
                {
                    cmd = data as NetDefine.NormalMessages;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/repost_by_me" + format;
                rr.Method = WebMethod.Get;
                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.FRIENDSHIP_CREATE)
            {
                NetDefine.FriendShip cmd = null;
                if (data is NetDefine.FriendShip)
                {
                    cmd = data as NetDefine.FriendShip;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/friendships/create" + format;
                rr.Method = WebMethod.Post;
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter("user_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter("screen_name", cmd._screenName);
                }
            }
            else if (type == NetDefine.ServiceType.FRIENDSHIP_DESDROY)
            {
                NetDefine.FriendShip cmd = null;
                if (data is NetDefine.FriendShip)
                {
                    cmd = data as NetDefine.FriendShip;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/friendships/destroy" + format;
                rr.Method = WebMethod.Post;
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter("user_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter("screen_name", cmd._screenName);
                }
            }
            else if (type == NetDefine.ServiceType.FRIENDSHIP_EXIST)
            {
                NetDefine.FriendExist cmd = null;
                if (data is NetDefine.FriendExist)
                {
                    cmd = data as NetDefine.FriendExist;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/friendships/exists" + format;
                rr.Method = WebMethod.Get;
                if (cmd._userA.Length > 0)
                {
                    rr.AddParameter("user_a", cmd._userA);
                }
                if (cmd._userB.Length > 0)
                {
                    rr.AddParameter("user_b", cmd._userB);
                }
            }
            else if (type == NetDefine.ServiceType.FRIENDSHIP_SHOW)
            {
                NetDefine.FriendShip cmd = null;
                if (data is NetDefine.FriendShip)
                {
                    cmd = data as NetDefine.FriendShip;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/friendships/show" + format;
                rr.Method = WebMethod.Get;
                // The source fields and the target fields are both optional; the command's _userId
                // and _screenName fill the target side.
                if (cmd._sourceId.Length > 0)
                {
                    rr.AddParameter("source_id", cmd._sourceId);
                }
                if (cmd._sourceScreenName.Length > 0)
                {
                    rr.AddParameter("source_screen_name", cmd._sourceScreenName);
                }
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter("target_id", cmd._userId);
                }
                if (cmd._screenName.Length > 0)
                {
                    rr.AddParameter("target_screen_name", cmd._screenName);
                }
            }
            else if (type == NetDefine.ServiceType.GET_UNREAD_MESSAGE)
            {
                NetDefine.GetUnreadMessage cmd = null;
                if (data is NetDefine.GetUnreadMessage)
                {
                    cmd = data as NetDefine.GetUnreadMessage;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // Unread counts can be filtered by since_id and with_new_status.
                rr.Path = "/statuses/unread" + format;
                rr.Method = WebMethod.Get;
                if (cmd.withNewStatus.Length > 0)
                {
                    rr.AddParameter("with_new_status", cmd.withNewStatus);
                }
                if (cmd.sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd.sinceID);
                }
            }
            else if (type == NetDefine.ServiceType.RESET_COUNT)
            {
                NetDefine.ResetCount cmd = null;
                if (data is NetDefine.ResetCount)
                {
                    cmd = data as NetDefine.ResetCount;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/reset_count" + format;
                rr.Method = WebMethod.Post;
                if (cmd._type.Length > 0)
                {
                    rr.AddParameter("type", cmd._type);
                }
            }
            else if (type == NetDefine.ServiceType.INN_LOGIN)
            {
                // Inner login is a POST, and the host chosen at the end is the secure inner host.
                rr.Method = WebMethod.Post;
                rr.Path = "/interface/f/ttt/v3/login.php";

                //获取用户名&密码
                NetDefine.InnerLogin cmd = data as NetDefine.InnerLogin;
                // An empty user name is rejected; an empty password is still sent.
                if (null == cmd || string.IsNullOrEmpty(cmd._userName))
                {
                    CondErrCallback("message is null or _userName is null");
                    return false;
                }
                // The check code is the hash of user name + password + the shared key. Eight
                // characters are picked from fixed positions of the hash string in the order 1, 5,
                // 2, 10, 17, 9, 25, 27 and lowercased, so the string must be at least 28
                // characters long.
                string md5Value = MD5Core.GetHashString(cmd._userName + cmd._passWord + ServiceData.MD5Key);
                char[] sFactor = new char[8];
                sFactor[0] = md5Value[1];
                sFactor[1] = md5Value[5];
                sFactor[2] = md5Value[2];
                sFactor[3] = md5Value[10];
                sFactor[4] = md5Value[17];
                sFactor[5] = md5Value[9];
                sFactor[6] = md5Value[25];
                sFactor[7] = md5Value[27];

                // c names the client and s carries the check code; the credentials themselves
                // follow as u and p.
                rr.AddParameter("c", ServiceData.ClientName);//客户端的标记
                string sCode = new string(sFactor);
                sCode = sCode.ToLower();
                rr.AddParameter("s", sCode);//校验码的值
                rr.AddParameter("u", cmd._userName);
                rr.AddParameter("p", cmd._passWord);
            }
            else if (type == NetDefine.ServiceType.GET_VERSION)
            {
                rr.Method = WebMethod.Get;
                rr.Path = "/interface/f/ttt/v3/getlatestversion.php";

                //获取userID
                string userID = DataMgr.getInstance().GetCurrentUserID();
                // The version check signs the current user's id instead of login credentials, so
                // it fails without a signed-in user.
                if (0 == userID.Length)
                {
                    CondErrCallback("userID is null");
                    return false;
                }
                // This is the same eight-position pick as the login check, applied to user id +
                // key. MODIFY_USERINFO and GET_USERINFO_INNER repeat it below.
                string md5Value = MD5Core.GetHashString(userID + ServiceData.MD5Key);
                char[] sFactor = new char[8];
                sFactor[0] = md5Value[1];
                sFactor[1] = md5Value[5];
                sFactor[2] = md5Value[2];
                sFactor[3] = md5Value[10];
                sFactor[4] = md5Value[17];
                sFactor[5] = md5Value[9];
                sFactor[6] = md5Value[25];
                sFactor[7] = md5Value[27];

                rr.AddParameter("c", ServiceData.ClientName);//客户端的标记
                string sCode = new string(sFactor);
                sCode = sCode.ToLower();
                rr.AddParameter("s", sCode);//校验码的值
            }
            else if (type == NetDefine.ServiceType.MODIFY_USERINFO)
            {
                rr.Method = WebMethod.Post;
                rr.Path = "/interface/f/ttt/v3/edituserinfo.php";

                NetDefine.ModifyUser cmd = data as NetDefine.ModifyUser;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                string userID = "";
                // An explicit user id on the command wins. Otherwise the current account's id is
                // used, as UserActivate relies on when it passes the id it got from the inner
                // login.
                if (0 == cmd._userId.Length)
                {
                    userID = DataMgr.getInstance().GetCurrentUserID();
                }
                else
                {
                    userID = cmd._userId;
                }
                if (userID.Length == 0)
                {
                    CondErrCallback("userID is null.");
                    return false;
                }
                if (userID.Length == 0 && cmd._portraitPath.Length == 0)
                {
                    CondErrCallback("userID is null or _portraitPath is empty.");
                    return false;
                }

                string md5Value = MD5Core.GetHashString(userID + ServiceData.MD5Key);
                char[] sFactor = new char[8];
                sFactor[0] = md5Value[1];
                sFactor[1] = md5Value[5];
                sFactor[2] = md5Value[2];
                sFactor[3] = md5Value[10];
                sFactor[4] = md5Value[17];
                sFactor[5] = md5Value[9];
                sFactor[6] = md5Value[25];
                sFactor[7] = md5Value[27];


                rr.AddParameter("c", ServiceData.ClientName);//客户端的标记
                string sCode = new string(sFactor);
                sCode = sCode.ToLower();
                rr.AddParameter("s", sCode);//校验码的值

                // The gsid likewise comes from the command first and the current account second. A
                // request with neither a gsid nor a portrait is rejected.
                string gsID = cmd._gsId;
                if (string.IsNullOrEmpty(gsID))
                {
                    gsID = DataMgr.getInstance().GetCurrentGsID();
                }
                if (gsID.Length == 0 && cmd._portraitPath.Length == 0)
                {
                    CondErrCallback("_gsid is null or _portraitPath is empty.");
                    return false;
                }
                rr.AddParameter("gsid", gsID);
                // Profile fields go in the multipart body while c, s and gsid stay as parameters;
                // only non-empty fields are sent, so blank ones leave the profile unchanged on the
                // server.
                if (cmd._nick.Length > 0)
                {
                    rr.AddField("nick", cmd._nick);
                }
                if (cmd._intro.Length > 0)
                {
                    rr.AddField("intro", cmd._intro);
                }
                if (cmd._gender.Length > 0)
                {
                    rr.AddField("gender", cmd._gender);
                }
                if (cmd._domain.Length > 0)
                {
                    rr.AddField("domain", cmd._domain);
                }
                if (cmd._realname.Length > 0)
                {
                    rr.AddField("realname", cmd._realname);
                }
                if (cmd._province.Length > 0)
                {
                    rr.AddField("province", cmd._province);
                }
                if (cmd._city.Length > 0)
                {
                    rr.AddField("city", cmd._city);
                }
                if (cmd._email.Length > 0)
                {
                    rr.AddField("email", cmd._email);
                }
                if (cmd._qq.Length > 0)
                {
                    rr.AddField("qq", cmd._qq);
                }
                if (cmd._msn.Length > 0)
                {
                    rr.AddField("msn", cmd._msn);
                }
                if (cmd._blog.Length > 0)
                {
                    rr.AddField("blog", cmd._blog);
                }
                if (cmd._birth.Length > 0)
                {
                    rr.AddField("birth", cmd._birth);
                }
                if (cmd._portraitPath.Length > 0)
                {
                    IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication();
                    if (!isolatedStorage.FileExists(cmd._portraitPath))
                    {
                        CondErrCallback("_portraitPath not exist.");
                        return false;
                    }
                    string extension = Path.GetExtension(cmd._portraitPath);
                    string picName = Path.GetFileName(cmd._portraitPath);
                    // A portrait with a .png extension is refused and any other file is sent as
                    // image/jpeg. This comparison is exact, unlike the case-insensitive one for
                    // status pictures.
                    if (".png" == extension)
                    {
                        CondErrCallback("image type not support png.");
                        return false;
                    }
                    rr.AddFile("portrait", picName, cmd._portraitPath, "image/jpeg");

                }
                if (cmd._rename.Length > 0)
                {
                    rr.AddField("rename", cmd._rename);
                }
            }
            else if (type == NetDefine.ServiceType.GET_USERINFO_INNER)
            {
                rr.Method = WebMethod.Get;
                rr.Path = "/interface/f/ttt/v3/getuserinfo.php";

                NetDefine.GetUserInfoInner cmd = data as NetDefine.GetUserInfoInner;
                if (null == cmd)
                {
                    return false;
                }
                // User info lookup requires both the current user id, for the check code, and the
                // current gsid, taken only from the account.
                string userID = DataMgr.getInstance().GetCurrentUserID();
                if (userID.Length == 0)
                {
                    CondErrCallback("userID is null.");
                    return false;
                }
                string md5Value = MD5Core.GetHashString(userID + ServiceData.MD5Key);
                char[] sFactor = new char[8];
                sFactor[0] = md5Value[1];
                sFactor[1] = md5Value[5];
                sFactor[2] = md5Value[2];
                sFactor[3] = md5Value[10];
                sFactor[4] = md5Value[17];
                sFactor[5] = md5Value[9];
                sFactor[6] = md5Value[25];
                sFactor[7] = md5Value[27];

                rr.AddParameter("c", ServiceData.ClientName);//客户端的标记
                string sCode = new string(sFactor);
                sCode = sCode.ToLower();
                rr.AddParameter("s", sCode);//校验码的值

                string gsID = DataMgr.getInstance().GetCurrentGsID();
                if (gsID.Length == 0)
                {
                    CondErrCallback("_gsid is empty.");
                    return false;
                }
                rr.AddParameter("gsid", gsID);
                if (cmd._userId.Length > 0)
                {
                    rr.AddParameter("uid", cmd._userId);
                }
                if (cmd._nick.Length > 0)
                {
                    rr.AddParameter("nick", cmd._nick);
                }
                if (cmd._mobile.Length > 0)
                {
                    rr.AddParameter("mobile", cmd._mobile);
                }
            }
            else if (type == NetDefine.ServiceType.GET_MAP_IMAGE)
            {
                NetDefine.GetMapImage cmd = null;
                if (data is NetDefine.GetMapImage)
                {
                    cmd = data as NetDefine.GetMapImage;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                // The map image request forwards each non-empty map option unchanged under its own
                // parameter name.
                rr.Path = "/location/base/get_map_image" + format;
                rr.Method = WebMethod.Get;
                if (cmd._centerCoordinates.Length > 0)
                {
                    rr.AddParameter("center_coordinates", cmd._centerCoordinates);
                }
                if (cmd._city.Length > 0)
                {
                    rr.AddParameter("city", cmd._city);
                }
                if (cmd._coordinates.Length > 0)
                {
                    rr.AddParameter("coordinates", cmd._coordinates);
                }
                if (cmd._font.Length > 0)
                {
                    rr.AddParameter("font", cmd._font);
                }
                if (cmd._icons.Length > 0)
                {
                    rr.AddParameter("icons", cmd._icons);
                }
                if (cmd._imgFormat.Length > 0)
                {
                    rr.AddParameter("img_format", cmd._imgFormat);
                }
                if (cmd._lines.Length > 0)
                {
                    rr.AddParameter("lines", cmd._lines);
                }
                if (cmd._names.Length > 0)
                {
                    rr.AddParameter("names", cmd._names);
                }
                if (cmd._px.Length > 0)
                {
                    rr.AddParameter("px", cmd._px);
                }
                if (cmd._py.Length > 0)
                {
                    rr.AddParameter("py", cmd._py);
                }
                if (cmd._scale.Length > 0)
                {
                    rr.AddParameter("scale", cmd._scale);
                }
                if (cmd._size.Length > 0)
                {
                    rr.AddParameter("size", cmd._size);
                }
                if (cmd._traffic.Length > 0)
                {
                    rr.AddParameter("traffic", cmd._traffic);
                }
                if (cmd._zoom.Length > 0)
                {
                    rr.AddParameter("zoom", cmd._zoom);
                }
                if (cmd._polygons.Length > 0)
                {
                    rr.AddParameter("polygons", cmd._polygons);
                }
            }
            else if (type == NetDefine.ServiceType.FREE_LOOK_OPEN)
            {
                NetDefine.CoutParam cmd = null;
                if (data is NetDefine.CoutParam)
                {
                    cmd = data as NetDefine.CoutParam;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                // The open public timeline and the hot repost and comment lists each take only an
                // optional count.
                rr.Path = "/statuses/public_timeline" + format;
                rr.Method = WebMethod.Get;
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.DAILYHOT_REPOST_OPEN)
            {
                NetDefine.CoutParam cmd = null;
                if (data is NetDefine.CoutParam)
                {
                    cmd = data as NetDefine.CoutParam;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/hot/repost_daily" + format;
                rr.Method = WebMethod.Get;
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.DAILYHOT_COMMENT_OPEN)
            {
                NetDefine.CoutParam cmd = null;
                if (data is NetDefine.CoutParam)
                {
                    cmd = data as NetDefine.CoutParam;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/hot/comments_daily" + format;
                rr.Method = WebMethod.Get;
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.WEEKLYHOT_REPOST_OPEN)
            {
                NetDefine.CoutParam cmd = null;
                if (data is NetDefine.CoutParam)
                {
                    cmd = data as NetDefine.CoutParam;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/hot/repost_weekly" + format;
                rr.Method = WebMethod.Get;
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.WEEKLYHOT_COMMENT_OPEN)
            {
                NetDefine.CoutParam cmd = null;
                if (data is NetDefine.CoutParam)
                {
                    cmd = data as NetDefine.CoutParam;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/statuses/hot/comments_weekly" + format;
                rr.Method = WebMethod.Get;
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.DELETE_COMMENT)//删除评论
            {
                NetDefine.BlogID cmd = null;
                if (data is NetDefine.BlogID)
                {
                    cmd = data as NetDefine.BlogID;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                if (cmd._blogID.Length == 0)
                {
                    return false;
                }
                // The comment id goes into the path, and an empty id returns false without a
                // callback.
                rr.Path = "/statuses/comment_destroy/" + cmd._blogID + format;
                rr.Method = WebMethod.Post;
            }
            else if (type == NetDefine.ServiceType.MESSAGE_CONTACT_USERS)
            {
                NetDefine.ContactUsers cmd = data as NetDefine.ContactUsers;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // Contact users are cursor-paged; ParaStateInfo still reads the command's page
                // field for atFirst.
                rr.Path = "/direct_messages/userlist" + format;
                rr.Method = WebMethod.Get;

                if (cmd._cursor.Length > 0)
                {
                    rr.AddParameter("cursor", cmd._cursor);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.MESSAGES_WITH)
            {
                NetDefine.NormalMessages cmd = data as NetDefine.NormalMessages;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                rr.Path = "/direct_messages/with" + format;
                rr.Method = WebMethod.Get;

                if (cmd._sinceID.Length > 0)
                {
                    rr.AddParameter("since_id", cmd._sinceID);
                }
                if (cmd._maxID.Length > 0)
                {
                    rr.AddParameter("max_id", cmd._maxID);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
                if (cmd._id.Length > 0)
                {
                    rr.AddParameter("id", cmd._id);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
            }
            else if (type == NetDefine.ServiceType.INNERID_TO_OPEN)
            {
                NetDefine.InnerConvert cmd = null;
                if (data is NetDefine.InnerConvert)
                {
                    cmd = data as NetDefine.InnerConvert;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // An empty mid array is rejected because the query needs at least one id.
                if (cmd.mid.Length == 0)
                {
                    CondErrCallback("mid length is zero.");
                    return false;
                }
                rr.Path = "/queryid" + format;
                rr.Method = WebMethod.Get;
                // Mids are comma-joined like the batch ids. is_batch is "1" when more than one mid
                // is sent, and type and inbox are sent in their ToString form.
                string mids = "";
                for (int i = 0; i < cmd.mid.Length; i++)
                {
                    mids += cmd.mid[i];
                    if (i < cmd.mid.Length - 1)
                    {
                        mids += ",";
                    }
                }
                rr.AddParameter("mid", mids);
                rr.AddParameter("type", cmd.type.ToString());
                rr.AddParameter("inbox", cmd.inbox.ToString());
                if (cmd.isBase62)
                {
                    rr.AddParameter("isBase62", "1");
                }
                else
                {
                    rr.AddParameter("isBase62", "0");
                }
                if (cmd.mid.Length > 1)
                {
                    rr.AddParameter("is_batch", "1");
                }
                else
                {
                    rr.AddParameter("is_batch", "0");
                }
            }
            else if (type == NetDefine.ServiceType.URL_CONVERT)
            {
                NetDefine.UrlConvert cmd = null;
                if (data is NetDefine.UrlConvert)
                {
                    cmd = data as NetDefine.UrlConvert;
                }
                else
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/shortUrl" + format;
                rr.Method = WebMethod.Get;
                if (cmd._url.Length > 0)
                {
                    rr.AddParameter("url", cmd._url);
                }
                // is_short tells the server the direction of conversion: "1" when the given url is
                // short and should be expanded.
                if (cmd._shortTolong)
                {
                    rr.AddParameter("is_short", "1");
                }
                else
                {
                    rr.AddParameter("is_short", "0");
                }
            }
            else if (type == NetDefine.ServiceType.HOURLYHOT_TRENDS_OPEN)
            {
                // The three trend lists need no parameters; signing follows the isAuth rule for
                // open types.
                rr.Path = "/trends/hourly" + format;
                rr.Method = WebMethod.Get;
            }
            else if (type == NetDefine.ServiceType.DAILYHOT_TRENDS_OPEN)
            {
                rr.Path = "/trends/daily" + format;
                rr.Method = WebMethod.Get;
            }
            else if (type == NetDefine.ServiceType.WEEKLYHOT_TRENDS_OPEN)
            {
                rr.Path = "/trends/weekly" + format;
                rr.Method = WebMethod.Get;
            }
            else if (type == NetDefine.ServiceType.GROUP_LIST)
            {
                NetDefine.GroupList cmd = data as NetDefine.GroupList;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }
                // The group list path embeds the current user id, for example "/42/lists.xml", so
                // it needs a signed-in user.
                string userId = DataMgr.getInstance().GetCurrentUserID();
                if (string.IsNullOrEmpty(userId))
                {
                    CondErrCallback("user id is null.");
                    SinaBase.Logger.Warn("userId should not be null");
                    return false;
                }
                rr.Path = string.Format("/{0}/lists{1}", userId, format);
                rr.Method = WebMethod.Get;

                if (cmd._cursor.Length > 0)
                {
                    rr.AddParameter(@"cursor", cmd._cursor);
                }
                rr.AddParameter(@"listType", cmd._listType.ToString());

            }
            else if (type == NetDefine.ServiceType.GROUP_TIMElINE)
            {
                NetDefine.GroupTimeline cmd = data as NetDefine.GroupTimeline;
                if (null == cmd)
                {
                    return false;
                }

                // The group timeline path embeds both the user id and the group id, and paging
                // uses per_page rather than count.
                string userId = DataMgr.getInstance().GetCurrentUserID();
                if (string.IsNullOrEmpty(userId))
                {
                    SinaBase.Logger.Warn("userId should not be null");
                    CondErrCallback("user id is null.");
                    return false;
                }
                if (cmd._groupId.Length == 0)
                {
                    SinaBase.Logger.Warn("group id should not be null.");
                    CondErrCallback("groupId length is zero.");
                    return false;
                }
                rr.Path = string.Format("/{0}/lists/{1}/statuses{2}", userId, cmd._groupId, format);
                rr.Method = WebMethod.Get;



                if (cmd._sinceId.Length > 0)
                {
                    rr.AddParameter(@"since_id", cmd._sinceId);
                }
                if (cmd._maxId.Length > 0)
                {
                    rr.AddParameter(@"max_id", cmd._maxId);
                }
                if (cmd._perPage.Length > 0)
                {
                    rr.AddParameter(@"per_page", cmd._perPage);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter(@"page", cmd._page);
                }
                rr.AddParameter(@"feature", cmd._feature.ToString());
            }
            else if (type == NetDefine.ServiceType.GET_TRENDS)
            {
                NetDefine.GetTrends cmd = data as NetDefine.GetTrends;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                // Trends are paged by page and count; ParaStateInfo copies _user_id into state.Id
                // so each user has its own cache key.
                rr.Path = "/trends" + format;
                rr.Method = WebMethod.Get;
                if (cmd._user_id.Length > 0)
                {
                    rr.AddParameter("user_id", cmd._user_id);
                }
                if (cmd._page.Length > 0)
                {
                    rr.AddParameter("page", cmd._page);
                }
                if (cmd._count.Length > 0)
                {
                    rr.AddParameter("count", cmd._count);
                }
            }
            else if (type == NetDefine.ServiceType.FOLLOW_TREND)
            {
                NetDefine.FollowTrend cmd = data as NetDefine.FollowTrend;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/trends/follow" + format;
                rr.Method = WebMethod.Post;
                if (cmd._trendName.Length > 0)
                {
                    rr.AddParameter("trend_name", cmd._trendName);
                }
            }
            else if (type == NetDefine.ServiceType.DESTORY_TRENDS)
            {
                NetDefine.DestoryTrend cmd = data as NetDefine.DestoryTrend;
                if (null == cmd)
                {
                    CondErrCallback("param data type error.");
                    return false;
                }

                rr.Path = "/trends/destroy" + format;
                // Removing a trend uses the DELETE method, unlike the other write requests, which
                // POST.
                rr.Method = WebMethod.Delete;
                if (cmd._trendId.Length > 0)
                {
                    rr.AddParameter("trend_id", cmd._trendId);
                }
            }
            else
            {
                // A type with no branch above is refused, so a new service type needs a branch
                // here as well as a case in AsyncCallback's switch.
                CondErrCallback("Invaild type");
                return false;
            }


            //共同参数
            if (type >= NetDefine.ServiceType.InnBase)
            {
                // Common parameters for the inner API: GET_VERSION sends its own from value
                // without wm, and every other inner type sends both from and wm.
                if (type == NetDefine.ServiceType.GET_VERSION)
                {
                    rr.AddParameter("from", fromForVersion);
                }
                else
                {
                    rr.AddParameter("from", ServiceData.From);
                    rr.AddParameter("wm", ServiceData.WMValue);
                }
            }
            //请求地址
            if (type < NetDefine.ServiceType.InnBase)
            {
                // Public types go to the plain public host; inner types go to the inner host, with
                // TLS for the login.
                rc.Authority = publicApiUrl;
            }
            else
            {
                rc.Authority = type == NetDefine.ServiceType.INN_LOGIN ? innerApiSecureUrl : innerApiUrl;
            }
            // The request is started with the client's elevated-permission setting enabled.
            rc.HasElevatedPermissions = true;
            // Empty ids are passed on when there is no command, so listeners receive "" rather
            // than null.
            string requestId = "";
            if  (null != data && data.requestId.Length > 0)
            {
                requestId = data.requestId;
            }
            string queueID = "";
            if (null != data && data._queueId.Length > 0)
            {
                queueID = data._queueId;
            }
            
            {
                // Outgoing posts, comments, replies, direct messages and reposts that carry a
                // queue id are saved to the sending directory as "<queueID>.<extension>" before
                // the request starts. A failed save, or an exception while saving, returns false
                // with no callback.
                if (queueID.Length > 0)
                {
                    try
                    {
                        if ( NetDefine.ServiceType.UPLOAD_MESSAGE == type ||
                            type == NetDefine.ServiceType.UPLOAD_MESSAGE_PIC ||
                            type == NetDefine.ServiceType.COMMENT_MESSAGE ||
                            type == NetDefine.ServiceType.REPLY_COMMENT||
                            type == NetDefine.ServiceType.SEND_DIRECT_MESSAGE ||
                            type == NetDefine.ServiceType.REPOST_MESSAGE)
                        {
                            string fileName = string.Format("{0}.{1}", queueID, data.extension);
                            string filePath = DataMgr.getInstance().GetQueueCmdDir(NetDefine.fileState.sending) + fileName;
                            bool saved = data.Serialize(filePath);
                            if (false == saved)
                            {
                                return false;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        SinaBase.Logger.Fatal(ex.Message);
                        return false;
                    }
                }
                // The paging state and the ids are captured by the completion delegate, so the
                // callback sees this call's values even after later NetRequest calls change the
                // shared fields.
                _state = ParaStateInfo(type, data);
                _state.dataType = dataType;
                rc.BeginRequest(rr, delegate(RestRequest request, RestResponse response, object userState)
                {
                    AsyncCallback(request, response, userState, type, requestId, _state, queueID);
                });
                // True means only that the request was started; success or failure is reported
                // later through the listeners.
                return true;
            }
        }

        /// <summary>
        /// Sends BATCH_DELETE_DIRECT_MESSAGE in batches of at most 20 ids through NetRequest,
        /// always returning true once the ids are present. Any other type does nothing and returns
        /// true.
        /// </summary>
        public bool GeniusRequest(NetDefine.ServiceType type, NetDefine.CmdBase data)
        {

            if (type == NetDefine.ServiceType.BATCH_DELETE_DIRECT_MESSAGE)
            {
                NetDefine.BatchCmd all = null;
                if (data is NetDefine.BatchCmd)
                {
                    all = data as NetDefine.BatchCmd;
                }
                else
                {
                    return false;
                }
                if (null == all.idsArray)
                {
                    return false;
                }
                // Fewer than 20 ids, including none, go out as one request. Before each send
                // insideCallBack is replaced by a handler that ignores results, and that handler
                // stays installed after this method returns.
                if (all.idsArray.Length < 20)
                {
                    insideCallBack = delegate(NetDefine.ServiceType e1, String e2, string e3, bool e4, object e5, bool e6 , bool e7)
                    {
                        return;
                    };
                    NetDefine.BatchCmd tem = new NetDefine.BatchCmd();
                    tem.idsArray = all.idsArray;
                    NetRequest(type, tem, NetDefine.DataType.XML);
                }
                else
                {
                    // Example with 45 ids: full batches are sent when j reaches 19, at ids 20 and
                    // 40, and the last 5 are sent when i reaches the final index. Exactly 20 ids
                    // go out as one full batch.
                    string[] batch = new string[20];
                    int j = 0;
                    for (int i = 0; i < all.idsArray.Length; i++)
                    {
                        batch[j] = all.idsArray[i];
                        if (j == 19 || i == all.idsArray.Length - 1)
                        {
                            insideCallBack = delegate(NetDefine.ServiceType e1, String e2, string e3, bool e4, object e5, bool e6, bool e7)
                            {
                                return;
                            };
                            NetDefine.BatchCmd tem = new NetDefine.BatchCmd();
                            // Trims the unused slots of a partial last batch; for a full batch the
                            // size is unchanged.
                            Array.Resize(ref batch, j + 1);
                            tem.idsArray = batch;
                            NetRequest(type, tem, NetDefine.DataType.XML);
                            // A fresh array is needed because the sent command keeps a reference
                            // to the previous one.
                            j = 0;
                            batch = new string[20];
                        }
                        else
                        {
                            j++;
                        }
                    }
                }

            }
            return true;
        }

        /********************XAuth***********/
        public delegate void XAuthCallBack(bool isSucess, string errCode, string errorMessage);
        /// <summary>
        /// Signs in by exchanging user name and password for an OAuth token on the secure public
        /// host, then performs the inner login and finally verifies the account. Each step starts
        /// only from the previous one's callback, and callBack is invoked once with the final
        /// outcome.
        /// </summary>
        public void XAuthLogin(string userName, string passWord, bool ifSave, XAuthCallBack callBack)
        {
            // Client-authentication credentials carry the user name and password instead of a
            // token, so Hammock signs the access_token request with the app key and secret alone.
            OAuthCredentials credentials = new OAuthCredentials
            {
                Type = OAuthType.ClientAuthentication,
                SignatureMethod = OAuthSignatureMethod.HmacSha1,
                ParameterHandling = OAuthParameterHandling.HttpAuthorizationHeader,
                ConsumerKey = ServiceData.AppKey,
                ConsumerSecret = ServiceData.AppSecret,
                ClientUsername = userName,
                ClientPassword = passWord
            };
            RestClient _client = new RestClient
            {
                Authority = publicApiSecureUrl,
                Credentials = credentials,
                HasElevatedPermissions = true
            };
            RestRequest _request = new RestRequest
            {
                Path = "/oauth/access_token",
                Method = WebMethod.Post
            };

            _client.BeginRequest(_request, delegate(RestRequest e1, RestResponse response, object e3)
            {
                // No HTTP reply means no network.
                if (null != response.UnKnowException)
                {
                    callBack(false, NetDefine.EErrCode.NET_UNUSUAL, "无网络.");
                    return;
                }
                else if (null != response.InnerException)
                {
                    // On an HTTP error the body is URL-decoded and read as a query string; the
                    // error value is cut at its first colon. One specific server code is mapped to
                    // XAUTH_FAILED, and every other code is passed on as received.
                    string errCode = NetDefine.EErrCode.NET_UNUSUAL;
                    if (!string.IsNullOrEmpty(response.Content))
                    {
                        string jsonInfo = HttpUtility.UrlDecode(response.Content);
                        errCode = GetQueryParameter(jsonInfo, "error");
                        int nPos = errCode.IndexOf(":");
                        if (-1 != nPos)
                        {
                            errCode = errCode.Substring(0, nPos);
                        }
                        if ("40309" == errCode)
                        {
                            errCode = NetDefine.EErrCode.XAUTH_FAILED;
                        }
                    }
                    callBack(false, errCode, "登录失败.");
                    return;
                }

                // The token fields are read from the raw body, which is expected to be a query
                // string such as "oauth_token=...&oauth_token_secret=...&user_id=...".
                string token = GetQueryParameter(response.Content, "oauth_token");
                string tokenSecret = GetQueryParameter(response.Content, "oauth_token_secret");
                string userID = GetQueryParameter(response.Content, "user_id");
                // A reply that lacks a token or a secret is a failure described inside the body.
                // Its error code is cut at the colon, the error_CN value becomes the message, and
                // an empty code falls back to XAUTH_FAILED.
                if (token.Length == 0 || tokenSecret.Length == 0)
                {
                    string jsonInfo = HttpUtility.UrlDecode(response.Content);
                    string errCode = GetQueryParameter(jsonInfo, "error");
                    int nPos = errCode.IndexOf(":");
                    if (nPos != -1)
                    {
                        errCode = errCode.Remove(nPos);
                    }
                    string errMessage = "";
                    errMessage = GetQueryParameter(jsonInfo, "error_CN");
                    if (string.IsNullOrEmpty(errCode))
                    {
                        errCode = NetDefine.EErrCode.XAUTH_FAILED;
                    }
                    SinaBase.Logger.Warn(string.Format("Xauth False.errcode:{0},message:{1}", errCode, errMessage));
                    callBack(false, errCode, errMessage);
                    return;
                }
                // The account is saved with the new token pair before the inner login and the
                // verification run.
                NetDefine.User user=new NetDefine.User ();
                user.LID = userName;
                user.AutoSave = ifSave;
                user.Id = userID;
                user.accessToken = token;
                user.accessTokenSecrect = tokenSecret;

                if (null != user)
                {
                    DataMgr.getInstance().SaveLoginUser(user, false);
                }

                // The inner-login callback starts AuthVerify only after a successful inner login;
                // a failed verification passes its own code and message to the caller.
                XAuthCallBack innerCallBack = delegate(bool loggedIn, string i2, string i3)
                {
                    if (!loggedIn)
                    {
                        SinaBase.Logger.Warn("AuthInnerLogin Failed.");
                        callBack(false, NetDefine.EErrCode.XINNER_LOGION_FAILED, "内部登录时错误");
                        return;
                    }

                    AuthVerify(delegate(bool verified, string errCode, string errMessage)
                    {
                        if (!verified)
                        {
                            SinaBase.Logger.Warn("AuthVerify Failed.");
                            callBack(verified, errCode, errMessage);
                            return;
                        }
                        SinaBase.Logger.Info("XAuth All Done.");
                        callBack(true, NetDefine.EErrCode.XSUCCESS, "XAuth登录成功");
                        return;
                    });
                    return;
                };
                AuthInnerLogin(userName, passWord, innerCallBack);
                return;
            });
        }

        /// <summary>
        /// Fetches the signed-in user's profile with VERIFY_CREDENTIALS and passes no command, so
        /// the token comes from the current account. It merges stored login data into the fresh
        /// profile and saves it.
        /// </summary>
        public void AuthVerify(XAuthCallBack callBack)
        {
            insideCallBack = delegate(NetDefine.ServiceType type,String o1,string o2, bool success, object response, bool e6, bool e7)
            {
                if (!success)
                {
                    // A failure is reported only when the response is an ErrorRes; its code and
                    // text are passed through.
                    NetDefine.ErrorRes errorInfoUser = response as NetDefine.ErrorRes;
                    if (null != errorInfoUser)
                    {
                        callBack(false, errorInfoUser.ErrCode, errorInfoUser.ErrInfo);
                    }
                    return;
                }

                NetDefine.User tem = response as NetDefine.User;
                if (null == tem)
                {
                    SinaBase.Logger.Warn("Login False,When Get UserInfo.");
                    callBack(false, NetDefine.EErrCode.XAUTH_VERIFY, "登录失败!");
                    return;
                }

                DataMgr mgr = DataMgr.getInstance();
                string loginId = "";
                string userId = "";
                mgr.GetCurrentUserInfo(out loginId, out userId);
                // The stored user for the current login id supplies the fields that the server's
                // profile lacks.
                NetDefine.User oldUser = mgr.GetUserInfo(loginId).OpenUser;

                SinaBase.Logger.Info(tem.ScreenName);
                // Stored login id and tokens overwrite the fresh profile's values only when
                // non-empty. AutoSave is always copied, so the user's save choice survives.
                if (oldUser.LID.Length > 0)
                {
                    tem.LID = oldUser.LID;
                }
                if (oldUser.accessToken.Length > 0)
                {
                    tem.accessToken = oldUser.accessToken;
                }
                if (oldUser.accessTokenSecrect.Length > 0)
                {
                    tem.accessTokenSecrect = oldUser.accessTokenSecrect;
                }
                tem.AutoSave = oldUser.AutoSave;
                // The contact-user cache is cleared whenever verification succeeds.
                mgr.DeleteCaches(NetDefine.ServiceType.MESSAGE_CONTACT_USERS, "");

                if (null != tem)
                {
                    DataMgr.getInstance().SaveLoginUser(tem, false);
                }

                callBack(true, NetDefine.EErrCode.XSUCCESS, "核实用户信息成功");
                // The account list is saved after the caller has been told the verification
                // succeeded.
                DataMgr.getInstance().SaveAccount();
                return;
            };
            NetRequest(NetDefine.ServiceType.VERIFY_CREDENTIALS, null);
        }

        /// <summary>
        /// Performs INN_LOGIN and, on success, saves the inner user with its login id set to the
        /// user name before calling back.
        /// </summary>
        private void AuthInnerLogin( string userName,string password,XAuthCallBack callBack)
        {
            NetDefine.InnerLogin cmd = new NetDefine.InnerLogin
            {
                _userName = userName,
                _passWord = password
            };
            insideCallBack = delegate(NetDefine.ServiceType x1,String x2,string x3, bool success, object response, bool x6, bool x7)
            {
                if (success)
                {
                    NetDefine.ResInnerUser loginRes = response as NetDefine.ResInnerUser;
                    if (null != loginRes)
                    {
                        loginRes.LID = userName;
                        // The reply is converted to the inner-user form that DataMgr stores.
                        NetDefine.InnerUser innerUser = loginRes.ConverToInnerUser();
                        DataMgr.getInstance().SaveLoginUser(innerUser, false);

                        SinaBase.Logger.Info("Login Sucess.");
                        callBack(true, NetDefine.EErrCode.XSUCCESS, "登录成功!");
                        return;
                    }
                }
                else
                {
                    // An errno reply from the inner API is an InnErrorRes, not an ErrorRes, so it
                    // falls through to the generic failure below with code "-1".
                    NetDefine.ErrorRes errorInfo = response as NetDefine.ErrorRes;
                    if (null != errorInfo)
                    {
                        callBack(false, errorInfo.ErrCode, errorInfo.ErrInfo);
                        return;
                    }
                    callBack(false, "-1", "内部登录位置错误");
                }
                return;
            };

            NetRequest(NetDefine.ServiceType.INN_LOGIN, cmd);
            return;
        }

        /// <summary>
        /// Activates an account in two requests: an inner login to get the uid and gsid, then
        /// MODIFY_USERINFO to set the nick name and gender.
        /// </summary>
        public void UserActivate(string userName, string Password, string nickName, string sex, XAuthCallBack callBack)
        {
            SinaBase.Logger.Info("Active,UserName:" + userName);
            string temUserid = "";
            string temGsid = "";

            // Runs only after the login callback has filled temUserid and temGsid, which the
            // closure reads when it executes.
            Action actionNext = delegate()
                {
                    NetDefine.ModifyUser cmd = new NetDefine.ModifyUser
                    {
                        _userId = temUserid,
                        _gsId = temGsid,
                        _nick = nickName,
                        _gender = sex
                    };

                    insideCallBack = delegate(NetDefine.ServiceType x1, String x2, string x3, bool success, object response, bool x6, bool x7)
                    {
                        if (!success)
                        {
                            // Inner-API failures arrive as InnErrorRes, so their ErrNo and ErrMsg
                            // become the caller's code and message.
                            NetDefine.InnErrorRes errorInfo = response as NetDefine.InnErrorRes;
                            if (null != errorInfo)
                            {
                                callBack(false, errorInfo.ErrNo, errorInfo.ErrMsg);
                                return;
                            }

                            callBack(false, "-1", "激活莫名失败");
                            return;
                        }


                        NetDefine.ModifyUserInfo retInfo = response as NetDefine.ModifyUserInfo;
                        if (null != retInfo)
                        {
                            // The profile update counts as successful only when the result field
                            // equals "1"; any other value reports a plain failure.
                            if ("1" == retInfo.Result)
                            {
                                callBack(true, NetDefine.EErrCode.XSUCCESS, "成功");
                                return;
                            }

                            callBack(false, "-1", "失败");
                            return;
                        }
                        return;
                    };

                    NetRequest(NetDefine.ServiceType.MODIFY_USERINFO, cmd);
                };


            // Both locals start empty, so the login step always runs first and actionNext runs
            // from its callback.
            if (temGsid.Length == 0 || temUserid.Length == 0)
            {
                NetDefine.InnerLogin loginCmd = new NetDefine.InnerLogin
                {
                    _userName = userName,
                    _passWord = Password
                };

                insideCallBack = delegate(NetDefine.ServiceType x1, String x2, string x3, bool success, object response, bool x6, bool x7)
                    {
                        if (success)
                        {
                            NetDefine.ResInnerUser loginRes = response as NetDefine.ResInnerUser;
                            if (null != loginRes)
                            {
                                // The uid and gsid from the login are the values actionNext passes
                                // explicitly in ModifyUser.
                                temUserid = loginRes.Uid;
                                temGsid = loginRes.Gsid;
                                actionNext();
                                return;
                            }
                            callBack(false, "-1", "失败");
                            return;
                        }

                        callBack(false, "-1", "失败");
                        return;

                    };

                NetRequest(NetDefine.ServiceType.INN_LOGIN, loginCmd);
            }

        }

        /// <summary>
        /// Reads one value from a query-string-shaped text by splitting on '&amp;' and then on '='.
        /// The first match wins: "a=1&amp;b=2" with "b" gives "2". A value containing '=' is cut
        /// there, and a missing name gives an empty string.
        /// </summary>
        internal static string GetQueryParameter(string input, string parameterName)
        {
            foreach (string item in input.Split('&'))
            {
                var parts = item.Split('=');
                if (parts[0] == parameterName)
                    return parts[1];
            }
            return String.Empty;
        }

        /// <summary>
        /// Builds the paging state for the types that use it. Count, page and cursor strings are
        /// parsed with int.Parse, and since NetRequest calls this outside any try, a non-numeric
        /// value surfaces there as a FormatException.
        /// </summary>
        private StateInfo ParaStateInfo(NetDefine.ServiceType type, NetDefine.CmdBase data)
        {
            // Any type without a branch below keeps the defaults: count 20, not more and not
            // first.
            StateInfo state = new StateInfo();
            if (type == NetDefine.ServiceType.FRIENDS_TIMELINE)
            {
                NetDefine.FriendTimeline cmd = data as NetDefine.FriendTimeline;
                if (null != cmd)
                {
                    // A max_id marks a load-more; with neither since_id nor max_id the request is
                    // a first load.
                    state.ifMore = cmd._maxID.Length > 0;
                    if (cmd._sinceID.Length > 0)
                    {
                        state.sinceId = cmd._sinceID;
                    }
                    if (cmd._count.Length > 0)
                    {
                        // For this command class an empty count keeps the default of 20.
                        state.count = int.Parse(cmd._count);
                    }
                    // Example: since_id "" and max_id "" gives atFirst true; max_id "500" gives
                    // ifMore true and atFirst false.
                    state.atFirst = (0 == cmd._sinceID.Length && 0 == cmd._maxID.Length);
                }
            }
            else if (type == NetDefine.ServiceType.USER_TIMELINE)
            {
                NetDefine.UserTimeline cmd = data as NetDefine.UserTimeline;
                if (null != cmd)
                {
                    state.ifMore = cmd._maxID.Length > 0;
                    if (cmd._sinceID.Length > 0)
                    {
                        state.sinceId = cmd._sinceID;
                    }
                    if (cmd._count.Length > 0)
                    {
                        state.count = int.Parse(cmd._count);
                    }
                    state.atFirst = (0 == cmd._sinceID.Length && 0 == cmd._maxID.Length);
                }
            }
            else if (type == NetDefine.ServiceType.DIRECT_MESSAGES ||
                type == NetDefine.ServiceType.DIRECT_MESSAGES_SENT ||
                type == NetDefine.ServiceType.MENTIONS ||
                type == NetDefine.ServiceType.COMMENTS_TIMELINE ||
                type == NetDefine.ServiceType.COMMENTS_BYME ||
                type == NetDefine.ServiceType.COMMENTS_TOME ||
                type == NetDefine.ServiceType.REPOST_BY_ME ||
                type == NetDefine.ServiceType.MESSAGES_WITH)
            {
                NetDefine.NormalMessages cmd = data as NetDefine.NormalMessages;
                if (null != cmd)
                {
                    state.ifMore = cmd._maxID.Length > 0;
                    if (cmd._sinceID.Length > 0)
                    {
                        state.sinceId = cmd._sinceID;
                    }
                    // These message types use the same since/max rule, with an empty count falling
                    // back to 20.
                    state.count = cmd._count.Length > 0 ? int.Parse(cmd._count) : 20;
                    state.atFirst = (0 == cmd._sinceID.Length && 0 == cmd._maxID.Length);
                }
            }
            else if (type == NetDefine.ServiceType.GROUP_TIMElINE)
            {
                NetDefine.GroupTimeline cmd = data as NetDefine.GroupTimeline;
                if (null != cmd)
                {
                    // Group timelines take the count from per_page, and the group id becomes
                    // state.Id, so each group has its own cache file.
                    state.ifMore = cmd._maxId.Length > 0;
                    if (cmd._sinceId.Length > 0)
                    {
                        state.sinceId = cmd._sinceId;
                    }
                    if (cmd._perPage.Length > 0)
                    {
                        state.count = int.Parse(cmd._perPage);
                    }
                    state.atFirst = (0 == cmd._sinceId.Length && 0 == cmd._maxId.Length);
                    if (cmd._groupId.Length > 0)
                    {
                        state.Id = cmd._groupId;
                    }
                }
            }
            else if (type == NetDefine.ServiceType.GET_FRIENDS || type == NetDefine.ServiceType.GET_FANS)
            {
                NetDefine.GetFriends_Fans cmd = data as NetDefine.GetFriends_Fans;
                if (null != cmd)
                {
                    if (cmd._userId.Length > 0)
                    {
                        // The user id becomes state.Id, so friends and fans lists are cached per
                        // user.
                        state.Id = cmd._userId;
                    }
                    state.count = cmd._count.Length > 0 ? int.Parse(cmd._count) : 20;
                    state.ifMore = cmd.isMore;
                    // An empty cursor or "-1" marks the first page; load-more comes from the
                    // command's isMore flag rather than from the cursor.
                    state.atFirst = (0 == cmd._cursor.Length || -1 == int.Parse(cmd._cursor));
                }
            }
            else if (type == NetDefine.ServiceType.GET_FAVORITES)
            {
                NetDefine.GetFavorite cmd = data as NetDefine.GetFavorite;
                if (null != cmd)
                {
                    state.ifMore = cmd.isMore;
                    // Favorites always assume 20 records per page when BroadMissNums judges
                    // whether more exist.
                    state.count = 20;
                    // Only an explicit page "1" counts as a first load; an empty page leaves
                    // atFirst false.
                    state.atFirst = (cmd._page.Length > 0 && 1 == int.Parse(cmd._page));
                }
            }
            else if (type == NetDefine.ServiceType.COMMENTS_BYID || type == NetDefine.ServiceType.COMMENTS_BYID_ORG)
            {
                NetDefine.CommentByID cmd = data as NetDefine.CommentByID;
                if (null != cmd)
                {
                    state.ifMore = cmd.isMore;
                    state.count = cmd._count.Length > 0 ? int.Parse(cmd._count) : 20;
                    state.atFirst = (cmd._page.Length > 0 && 1 == int.Parse(cmd._page));
                    // The blog id becomes state.Id, so each blog's comments have their own cache
                    // file.
                    if (cmd._blogID.Length > 0)
                    {
                        state.Id = cmd._blogID;
                    }
                }
            }
            else if (type == NetDefine.ServiceType.GET_TRENDS)
            {
                NetDefine.GetTrends cmd = data as NetDefine.GetTrends;
                if (null != cmd)
                {
                    state.ifMore = cmd.isMore;
                    state.count = cmd._count.Length > 0 ? int.Parse(cmd._count) : 20;
                    state.atFirst = (cmd._page.Length > 0 && 1 == int.Parse(cmd._page));
                    if (cmd._user_id.Length > 0)
                    {
                        state.Id = cmd._user_id;
                    }
                }
            }
            else if (type == NetDefine.ServiceType.SEARCH__MESSAGE_STATUSES)
            {
                NetDefine.SearchMessage cmd = data as NetDefine.SearchMessage;
                if (null != cmd)
                {
                    state.ifMore = cmd.isMore;
                    state.count = cmd._count.Length > 0 ? int.Parse(cmd._count) : 20;
                    state.atFirst = (cmd._page.Length > 0 && 1 == int.Parse(cmd._page));
                }
            }
            else if (type == NetDefine.ServiceType.MESSAGE_CONTACT_USERS)
            {
                NetDefine.ContactUsers cmd = data as NetDefine.ContactUsers;
                if (null != cmd)
                {
                    state.ifMore = cmd.isMore;
                    state.count = cmd._count.Length > 0 ? int.Parse(cmd._count) : 20;
                    state.atFirst = (cmd._page.Length > 0 && 1 == int.Parse(cmd._page));
                }
            }
            // Returned even when data did not match the expected class, in which case it holds
            // only the defaults.
            return state;
        }
    }//NetEngine

}
