/*
 * Represents a user as an IPrincipal backed by an ISecurityProvider read from AppDomain data under
 * "app-security-provider". The public constructor validates the credentials. On success it records
 * the user state, builds a forms identity and copies the profile fields and feature ID list; on
 * failure the object stays anonymous. IsFeatureAllowed then checks requested feature IDs against
 * that list, reloading it when the provider reports the state as unknown or changed.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Web.Security;
using System.Runtime.CompilerServices;
using System.Web;

namespace Galnevel.Security
{
    [Serializable]
    public class AppUser : IPrincipal
    {
        private const string AuthorizeKey = "Galnevel.Security";

        /// <summary>
        /// The static initializer builds this through the private constructor. The provider must
        /// therefore already be in AppDomain data when the AppUser type is first used, or type
        /// initialization fails.
        /// </summary>
        static readonly AppUser anonymous = new AppUser();

        public static AppUser Anonymous { get { return anonymous; } }

        /// <summary>
        /// 匿名客户的身份验证对象
        /// </summary>
        private AppUser() 
        { 
            UserID = "Anonymous"; 
            this.identifier = new AnonymousIdentity();
            this.FeatureIDList =new long[0];
            this.securityProvider =System.AppDomain.CurrentDomain.GetData("app-security-provider") as ISecurityProvider;
            if (this.securityProvider == null) { throw new ArgumentNullException("没有可用的全局身份验证类ISecurityProvider!"); }
        }

       /// <summary>
       /// 实例化用户身份验证对象
       /// </summary>
       /// <param name="userID">登录用户名</param>
       /// <param name="password">登录密码(为明码)</param>
        public AppUser(string userID, string password)
            : this()
        {
            // Failed validation throws nothing and resets the same anonymous values the chained
            // constructor set.
            if (!this.securityProvider.Validate(userID,password))
            {
                UserID = "Anonymous";
                identifier = new AnonymousIdentity();
                FeatureIDList = new long[0];
            }
            else
            {
                this.securityProvider.PlusUserSate(userID, AppUserState.Normal);
                // The ticket is persistent, and FormsAuthenticationTicket reads the timeout
                // argument of 30 as minutes.
                this.identifier = new FormsIdentity(new FormsAuthenticationTicket(userID,true,30));
                var p = this.securityProvider.GetUserProfile(userID, new string[]{
                        "UserID","UserName","Phone","Mobile","Email","UseState","Password","IsAdmin"});

                // Profile values are read by name. IsAdmin must hold a boxed bool for the cast,
                // while UseState goes through Convert.ToByte.
                this.UserID = p["UserID"] as string;
                this.UserName = p["UserName"] as string;
                this.Phone = p["Phone"] as string;
                this.Mobile = p["Mobile"] as string;
                this.Email = p["Email"] as string;
                this.Password = p["Password"] as string;
                this.UseState =Convert.ToByte(p["UseState"]);
                this.IsAdmin = (bool)p["IsAdmin"];

                // Needs a current HTTP request, because outside one HttpContext.Current is null.
                this.ClientIP = HttpContext.Current.Request.UserHostAddress;
                this.FeatureIDList = this.securityProvider.GetFeatures(userID);
            }
        }

        public string UserID { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string Phone { get; private set; }

        public string Mobile { get; private set; }

        public string Email { get; private set; }

        public string ClientIP { get; private set; }

        public byte UseState { get; private set; }

        public bool IsAdmin { get; private set; }

        public IList<long> FeatureIDList { get; private set; }

        #region IPrincipal 成员
        private IIdentity identifier;
        private ISecurityProvider securityProvider;

        /// <summary>
        /// 基本对象信用接口
        /// </summary>
        public IIdentity Identity
        {
            get 
            {
                return identifier;
            }
        }

        [Obsolete("使用方法IsFeatureAllowed(params int[] featureIDList)作为代替。",true)]
        public bool IsInRole(string role)
        {
            throw new NotSupportedException();
        }
        #endregion

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool IsFeatureAllowed(params long[] validateFeatureIDList)
        {
            if (IsAdmin) return true;
            AppUserState state = securityProvider.GetUserState(UserID);
            // When the state is UnKnow or has the FeatureChanged flag, the list is reloaded and
            // the provider is asked to clear the Normal and FeatureChanged flags through
            // MinusUserSate.
            if ((state == AppUserState.UnKnow) || ((state & AppUserState.FeatureChanged) == AppUserState.FeatureChanged))
            {
                this.FeatureIDList = securityProvider.GetFeatures(UserID);
                securityProvider.MinusUserSate(UserID, AppUserState.Normal| AppUserState.FeatureChanged);
            }

            // An empty list refuses everything, even a call with no IDs. Otherwise a call with no
            // IDs is allowed, and a call with IDs needs every one of them in the list: with {1,
            // 2}, (1, 2) is allowed and (1, 3) is not. Admins return true before any of this.
            if (this.FeatureIDList.Count == 0) return false;

            if (validateFeatureIDList.Length == 0)
                return true;
            else
            {
                foreach (long pid in validateFeatureIDList)
                {
                    if (!this.FeatureIDList.Contains(pid))
                    { return false; } 
                }
                return true;
            }
        }
    }
}
