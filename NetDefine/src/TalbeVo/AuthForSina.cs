/*
 * Credentials type that extends Hammock's basic username and password credentials with a public
 * autoSave flag carried alongside them.
 */
using Hammock;
using Hammock.Silverlight.Compat;
using Hammock.Web;
using Hammock.Authentication.Basic;
using Microsoft.Phone.Controls;
using NetDefine;
using System.Windows;
using System.IO.IsolatedStorage;
using weibo4net.Entities;
using Hammock.Authentication.OAuth;
using Hammock.Authentication;

namespace TalbeVo
{
    public class AuthForSina : BasicAuthCredentials
    {
        public bool autoSave;
    };
}
