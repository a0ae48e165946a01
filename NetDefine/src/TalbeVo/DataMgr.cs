/*
 * Holds one shared store of signed-in accounts, read from Account.xml on the first getInstance and
 * rewritten whole by SaveAccount. The list order is the state: index 0 is the current account, and
 * the getters of the current user, token and gsid read only it. Tokens and gsid reach the file
 * only through their _Aes byte fields, which SaveAccount fills and LoadAccount decodes back with
 * the same key and IV. Cache names and flag keys carry the current user id, so each account has
 * its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using NetDefine;

namespace TalbeVo
{
    /// <summary>
    /// Keeps the signed-in accounts (the current one first) in isolated storage, their tokens and
    /// gsid written only AES-encrypted with ServiceData.AesKey and AesIV; names the cached list
    /// files and their flags per account; keeps the queue of pending posts and the temp folder.
    /// </summary>
    public class DataMgr
    {
        const string accountFile = "Account.xml";
        static DataMgr instance;
        static readonly object instanceLock = new object();

        public readonly object xmlLock = new object();
        public NetDefine.ImageQuality imageQuality = NetDefine.ImageQuality.HIGH;
        Account account = new Account();

        public static DataMgr getInstance()
        {
            // Creating and loading inside the lock makes a second thread wait until the accounts
            // are read, instead of getting an instance whose list is still empty.
            lock (instanceLock)
            {
                if (null == instance)
                {
                    instance = new DataMgr();
                    instance.LoadAccount();
                }
                return instance;
            }
        }

        #region 账号
        UserInfor Current
        {
            // TakeUser moves the active account to index 0, so null here means no one has signed
            // in.
            get { return account.Users.Count > 0 ? account.Users[0] : null; }
        }

        static string LoginId(UserInfor info)
        {
            // The open-side LID is used when set; only when it is null does the inner one stand
            // in.
            return info.OpenUser.LID ?? info.InnerUser.LID;
        }

        public UserInfor GetUserInfo(string loginId)
        {
            return account.Users.FirstOrDefault(u => LoginId(u) == loginId);
        }

        public void GetCurrentUserInfo(out string loginId, out string userId)
        {
            UserInfor info = Current;
            // Both outs fall back to "" when there is no account or the field is null, so callers
            // never get null.
            loginId = null == info ? "" : LoginId(info) ?? "";
            userId = null == info ? "" : info.OpenUser.Id ?? "";
        }

        public void GetCurrentTokenInfo(out string token, out string tokenSecret)
        {
            UserInfor info = Current;
            token = null == info ? "" : info.OpenUser.accessToken ?? "";
            tokenSecret = null == info ? "" : info.OpenUser.accessTokenSecrect ?? "";
        }

        public string GetCurrentUserID()
        {
            UserInfor info = Current;
            return null == info ? "" : info.OpenUser.Id ?? "";
        }

        public string GetCurrentGsID()
        {
            UserInfor info = Current;
            return null == info ? "" : info.InnerUser.Gsid ?? "";
        }

        /// <summary>
        /// Finds the account of the login id (or adds it) and makes it the current one, first in the list.
        /// </summary>
        UserInfor TakeUser(string loginId)
        {
            // For an unknown login id a new UserInfor is made and Remove finds nothing; a known
            // one is moved. With [A, B, C], taking C's id gives [C, A, B].
            UserInfor info = GetUserInfo(loginId) ?? new UserInfor();
            account.Users.Remove(info);
            account.Users.Insert(0, info);
            return info;
        }

        public void SaveLoginUser(User user, bool ifSave)
        {
            // Only the open side is replaced; the inner side of the entry stays. With ifSave false
            // the change lives in memory until a later SaveAccount writes the whole list.
            TakeUser(user.LID).OpenUser = user;
            if (ifSave)
            {
                SaveAccount();
            }
        }

        public void SaveLoginUser(InnerUser user, bool ifSave)
        {
            // Mirror of the overload above: only InnerUser is replaced.
            TakeUser(user.LID).InnerUser = user;
            if (ifSave)
            {
                SaveAccount();
            }
        }

        Aes NewAes()
        {
            Aes aes = Aes.Create();
            // Key and IV are the UTF-8 bytes of the settings strings; Aes takes only 16, 24 or 32
            // key bytes and a 16-byte IV, and other lengths throw here, so every Encrypt and
            // Decrypt fails with them.
            aes.Key = Encoding.UTF8.GetBytes(ServiceData.AesKey);
            aes.IV = Encoding.UTF8.GetBytes(ServiceData.AesIV);
            return aes;
        }

        byte[] Encrypt(string text)
        {
            // A null field stays null, so an unset token has no _Aes value rather than an
            // encrypted empty text.
            if (null == text)
                return null;
            using (Aes aes = NewAes())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        string Decrypt(byte[] data)
        {
            if (null == data)
                return null;
            using (Aes aes = NewAes())
            {
                // Bytes saved under another key or IV do not come back as the text, and may throw
                // on the padding.
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public void SaveAccount()
        {
            // Encryption runs for every account before CreateFile, so a failing key throws while
            // the old file is still intact.
            foreach (UserInfor info in account.Users)
            {
                info.OpenUser.accessToken_Aes = Encrypt(info.OpenUser.accessToken);
                info.OpenUser.accessTokenSecrect_Aes = Encrypt(info.OpenUser.accessTokenSecrect);
                info.InnerUser.Gsid_Aes = Encrypt(info.InnerUser.Gsid);
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = store.CreateFile(accountFile))
            {
                // CreateFile replaces any earlier Account.xml; the whole list is written at once,
                // in its current order.
                new XmlSerializer(typeof(Account)).Serialize(stream, account);
            }
        }

        void LoadAccount()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Without a file the empty account stays.
                if (!store.FileExists(accountFile))
                    return;
                using (IsolatedStorageFileStream stream = store.OpenFile(accountFile, FileMode.Open))
                {
                    account = (Account)new XmlSerializer(typeof(Account)).Deserialize(stream);
                }
            }
            foreach (UserInfor info in account.Users)
            {
                info.OpenUser.accessToken = Decrypt(info.OpenUser.accessToken_Aes);
                info.OpenUser.accessTokenSecrect = Decrypt(info.OpenUser.accessTokenSecrect_Aes);
                info.InnerUser.Gsid = Decrypt(info.InnerUser.Gsid_Aes);
            }
        }
        #endregion

        #region 缓存
        static string Dir(string dir)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.CreateDirectory(dir);
            }
            // CreateDirectory makes the folder with any missing parents and leaves an existing one
            // alone; the trailing slash lets callers append a name, so Dir("Temp") gives "Temp/".
            return dir + "/";
        }

        /// <summary>
        /// The cached list of a type (and id, e.g. a group or user) for the current account.
        /// </summary>
        public string GetXmlFileName(ServiceType type, string id)
        {
            // With user id 123, FRIENDS_TIMELINE and id "" this is
            // Cache/u123/FRIENDS_TIMELINE_.xml; with no account it falls under Cache/u/.
            return Dir("Cache/u" + GetCurrentUserID()) + type + "_" + id + ".xml";
        }

        /// <summary>
        /// Settings key of the list's first-look flag.
        /// </summary>
        public string GetFirstLookFlagName(ServiceType type, string id)
        {
            // With user id 123 this gives FirstLook_123_FRIENDS_TIMELINE_, so accounts never share
            // a flag.
            return string.Format("FirstLook_{0}_{1}_{2}", GetCurrentUserID(), type, id);
        }

        /// <summary>
        /// Settings key of the since id that parts the list's new records from the old.
        /// </summary>
        public string GetNewOldFlagName(ServiceType type, string id)
        {
            return string.Format("NewOld_{0}_{1}_{2}", GetCurrentUserID(), type, id);
        }

        public void DeleteCaches(ServiceType type, string id)
        {
            string name = GetXmlFileName(type, id);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Only the list file goes; the first-look and new-old keys are left as they are.
                if (store.FileExists(name))
                {
                    store.DeleteFile(name);
                }
            }
        }

        /// <summary>
        /// The records of a list answer: the items right under its root.
        /// </summary>
        public IEnumerable<XElement> GetDataElements(XDocument doc, ServiceType type)
        {
            // Any type not named below, FRIENDS_TIMELINE among them, reads status elements.
            string name = "status";
            switch (type)
            {
                case ServiceType.COMMENTS_TIMELINE:
                case ServiceType.COMMENTS_BYME:
                case ServiceType.COMMENTS_TOME:
                case ServiceType.COMMENTS_BYID:
                case ServiceType.COMMENTS_BYID_ORG:
                    name = "comment";
                    break;
                case ServiceType.DIRECT_MESSAGES:
                case ServiceType.DIRECT_MESSAGES_SENT:
                case ServiceType.MESSAGES_WITH:
                    name = "direct_message";
                    break;
                case ServiceType.GET_FRIENDS:
                case ServiceType.GET_FANS:
                case ServiceType.MESSAGE_CONTACT_USERS:
                    name = "user";
                    break;
                case ServiceType.FREE_LOOK:
                case ServiceType.HOT_REPOST:
                case ServiceType.HOT_COMMENT:
                    name = "mblog";
                    break;
            }
            // Elements returns only direct children of the root, so nested elements of the same
            // name are not counted.
            return doc.Root.Elements(name);
        }
        #endregion

        #region 队列
        public string GetQueueCmdDir(fileState state)
        {
            // Each fileState has its own folder, e.g. Queue/sending/.
            return Dir("Queue/" + state);
        }

        /// <summary>
        /// Settles a queued post: sent, its file leaves the sending folder; failed, it moves to the faild folder.
        /// </summary>
        public void DoQueueID(string queueID, bool success)
        {
            // A null or empty id does nothing.
            if (string.IsNullOrEmpty(queueID))
                return;
            string sending = GetQueueCmdDir(fileState.sending);
            string faild = GetQueueCmdDir(fileState.faild);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The pattern takes every file of the id whatever its extension; GetFileNames
                // gives bare names, so the folder is put back in front.
                foreach (string name in store.GetFileNames(sending + queueID + ".*"))
                {
                    if (success)
                    {
                        store.DeleteFile(sending + name);
                        continue;
                    }
                    // A file of the same name left in faild by an earlier failure is removed
                    // first, as MoveFile does not overwrite.
                    if (store.FileExists(faild + name))
                    {
                        store.DeleteFile(faild + name);
                    }
                    store.MoveFile(sending + name, faild + name);
                }
            }
        }

        public string GetAppTemDir()
        {
            return Dir("Temp");
        }
        #endregion
    }
}
