/*
 * Logs an AppUser in against OneUserProvider, a one-user provider stored in the app domain's data,
 * and checks the profile, the features and the anonymous fallback on a wrong password.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Galnevel.Security;
using Xunit;

namespace Galnevel.Tests
{
    /// <summary>
    /// A calling web app's provider: one user, "alice" with password "secret" and features 1 and 2.
    /// </summary>
    public class OneUserProvider : ISecurityProvider
    {
        /// <summary>
        /// Per-user state flags kept in memory; a user with no entry reads as UnKnow.
        /// </summary>
        private readonly Dictionary<string, AppUserState> states = new Dictionary<string, AppUserState>();

        public bool Validate(string userID, string password)
        {
            return userID == "alice" && password == "secret";
        }

        public Dictionary<string, object> GetUserProfile(string userID, params string[] profileKeys)
        {
            return new Dictionary<string, object>
            {
                { "UserID", userID }, { "UserName", "Alice" }, { "Phone", "1" }, { "Mobile", "2" },
                { "Email", "alice@example.org" }, { "UseState", 1 }, { "Password", "secret" }, { "IsAdmin", false }
            };
        }

        public long[] GetFeatures(string userID)
        {
            return userID == "alice" ? new long[] { 1, 2 } : new long[0];
        }

        public void MinusUserSate(string userID, AppUserState userState)
        {
            // Clears the given flags with AND NOT; flags that were not set stay unset.
            states[userID] = GetUserState(userID) & ~userState;
        }

        public void PlusUserSate(string userID, AppUserState userState)
        {
            // Sets the given flags with OR on top of the current ones.
            states[userID] = GetUserState(userID) | userState;
        }

        public AppUserState GetUserState(string userID)
        {
            AppUserState state;
            return states.TryGetValue(userID, out state) ? state : AppUserState.UnKnow;
        }

        /// <summary>
        /// These members throw NotSupportedException, so a call to any of them fails the test.
        /// </summary>
        public bool ResetPassword(string userID, string oldPassword, string newPassword) { throw new NotSupportedException(); }
        public void SetUserState(string userID, AppUserState userState) { throw new NotSupportedException(); }
        public bool IsFeatureAllowed(params long[] validateFeatureIDList) { throw new NotSupportedException(); }
        public AppUser CurrentUser { get { throw new NotSupportedException(); } }
        public void Clear() { throw new NotSupportedException(); }
    }

    public class SecurityTests
    {
        public SecurityTests()
        {
            // xUnit builds a new instance for every test, so each test starts with a fresh
            // provider and a fresh request context.
            AppDomain.CurrentDomain.SetData("app-security-provider", new OneUserProvider());
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        }

        [Fact]
        public void GoodPasswordLogsIn()
        {
            // With the right password the identity is authenticated and the profile values come
            // from GetUserProfile; IsFeatureAllowed accepts 1 and the pair 1,2, but not 3.
            var user = new AppUser("alice", "secret");
            Assert.True(user.Identity.IsAuthenticated);
            Assert.Equal("alice", user.Identity.Name);
            Assert.Equal("Alice", user.UserName);
            Assert.Equal("alice@example.org", user.Email);
            Assert.Equal(1, user.UseState);
            Assert.True(user.IsFeatureAllowed(1));
            Assert.True(user.IsFeatureAllowed(1, 2));
            Assert.False(user.IsFeatureAllowed(3));
        }

        [Fact]
        public void WrongPasswordGivesAnonymous()
        {
            // A wrong password leaves an anonymous user: UserID reads "Anonymous", and feature 1
            // is refused although alice holds it.
            var user = new AppUser("alice", "wrong");
            Assert.Equal("Anonymous", user.UserID);
            Assert.False(user.Identity.IsAuthenticated);
            Assert.False(user.IsFeatureAllowed(1));
        }
    }
}
