namespace NetDefine
{
    /// <summary>
    /// Every member has an explicit number, so adding or reordering members leaves existing values
    /// unchanged; any new member needs its own unused number.
    /// </summary>
    public enum ServiceType
    {
        /// <summary>
        /// Zero is the default for an unset ServiceType field, so it marks no request.
        /// </summary>
        NULL_TYPE = 0,
        VERIFY_CREDENTIALS = 1,//single request,验证密码。
        UPLOAD_MESSAGE = 2,
        UPLOAD_MESSAGE_PIC = 3,
        GET_MESSAGE_BYID = 4,
        COMMENT_MESSAGE = 5,
        REPLY_COMMENT = 6,

        SEND_DIRECT_MESSAGE = 7,//single request.发私信
        BATCH_DELETE_DIRECT_MESSAGE = 8,
        COMMENT_FOWARD_COUNT = 9,//single request

        GET_USER_INFO = 10,
        ADD_FAVORITE = 11,
        CANCLE_FAVORITE = 12,
        GET_UNREAD_MESSAGE = 13,//single request.得到未读消息数目
        RESET_COUNT = 14,
        REPOST_MESSAGE = 15,
        FRIENDSHIP_CREATE = 16,
        FRIENDSHIP_DESDROY = 17,

        FRIENDSHIP_EXIST = 18,
        FRIENDSHIP_SHOW = 19,
        SEARCH_USER = 20,//single request.获取热门人
        AT_USERS = 21,
        SEARCH__MESSAGE_STATUSES = 22,
        DELETE_BLOG = 23,
        DELETE_COMMENT = 24,
        MESSAGE_CONTACT_USERS = 25,//联系人，最近@。
        FREE_LOOK_OPEN = 26,
        DAILYHOT_REPOST_OPEN = 27,
        WEEKLYHOT_REPOST_OPEN = 28,
        DAILYHOT_COMMENT_OPEN = 29,
        WEEKLYHOT_COMMENT_OPEN = 30,
        HOURLYHOT_TRENDS_OPEN = 31,
        DAILYHOT_TRENDS_OPEN = 32,
        WEEKLYHOT_TRENDS_OPEN = 33,
        URL_CONVERT = 34,
        GET_MAP_IMAGE = 35,
        GROUP_LIST = 36,
        GET_TRENDS = 37,
        FOLLOW_TREND = 38,
        DESTORY_TRENDS = 39,
        INNERID_TO_OPEN = 40,
        /// <summary>
        /// Lower bound of the list block: types from here up to InnBase are merged with the cache.
        /// </summary>
        InnerGenerBase = 999,

        //listview data parse
        DIRECT_MESSAGES = 1000,
        /// <summary>
        /// Members from 1000 upward are the requests whose results are parsed into list views; the
        /// block runs 1000 to 1015 with no gaps.
        /// </summary>
        DIRECT_MESSAGES_SENT = 1001,//get messages i have sent.array
        FRIENDS_TIMELINE = 1002,
        GROUP_TIMElINE = 1003,
        MENTIONS = 1004,
        COMMENTS_TIMELINE = 1005,
        COMMENTS_BYME = 1006,
        COMMENTS_TOME = 1007,
        USER_TIMELINE = 1008,
        REPOST_BY_ME = 1009,

        GET_FRIENDS = 1010,
        GET_FANS = 1011,
        GET_FAVORITES = 1012,//我的收藏微博列表
        COMMENTS_BYID = 1013,
        COMMENTS_BYID_ORG = 1014,//评论与转发
        MESSAGES_WITH = 1015,
        /// <summary>
        /// Lower bound of the inner API (api.weibo.cn): types from here on are sent there.
        /// </summary>
        InnBase = 1999,
        /// <summary>
        /// Kept apart from the 1000 list block at 2000.
        /// </summary>
        INN_LOGIN = 2000,

        /// <summary>
        /// A separate block from 3000, numbered consecutively.
        /// </summary>
        FREE_LOOK = 3000,
        HOT_REPOST = 3001,
        HOT_COMMENT = 3002,
        MODIFY_USERINFO = 3003,
        GET_VERSION = 3004,
        GET_USERINFO_INNER = 3005,
        
    };
    /// <summary>
    /// No explicit numbers, so sending is 0 and the default, faild 1, draft 2; reordering changes
    /// them.
    /// </summary>
    public enum fileState
    {
        sending,
        faild,
        draft
    }
}
