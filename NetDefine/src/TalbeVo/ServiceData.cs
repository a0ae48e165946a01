/*
 * Holds process-wide settings in static fields, each starting as an empty string and set through
 * public setters before other code reads them. AppKey, AppSecret, WMValue and From can be read
 * from anywhere. MD5Key, AesKey, AesIV and ClientName have internal getters, so only code in this
 * assembly can read them back. Access has no synchronization, so the last write wins.
 */
using System;

namespace TalbeVo
{
    public class ServiceData
    {
        private static String _appKey = "";
        public static String AppKey
        {
            get { return ServiceData._appKey; }
            set { ServiceData._appKey = value; }
        }
        private static String _appSecret = "";
        public static String AppSecret
        {
            get { return ServiceData._appSecret; }
            set { ServiceData._appSecret = value; }
        }
        private static String _md5Key = "";
        public static String MD5Key
        {
            // The internal get means code outside this assembly can assign this value but cannot
            // read it; the same holds for the next three properties.
            internal get { return ServiceData._md5Key; }
            set { ServiceData._md5Key = value; }
        }
        private static String _aesKey = "";
        public static String AesKey
        {
            internal get { return ServiceData._aesKey; }
            set { ServiceData._aesKey = value; }
        }
        private static String _aesIV = "";
        public static String AesIV
        {
            internal get { return ServiceData._aesIV; }
            set { ServiceData._aesIV = value; }
        }

        private static String _clientName = "";
        public static String ClientName
        {
            internal get { return ServiceData._clientName; }
            set { ServiceData._clientName = value; }
        }
     
        private static String _wmValue = "";
        public static String WMValue
        {
            get { return ServiceData._wmValue; }
            set { ServiceData._wmValue = value; }
        }

        private static String _from = "";
        public static String From
        {
            get { return ServiceData._from; }
            set { ServiceData._from = value; }
        }

       
    }
}
