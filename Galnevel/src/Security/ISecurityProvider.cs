/*
 * Declares the contract for a security backend: validating and changing passwords, reading profile
 * values and feature IDs per user, reading and adjusting per-user state flags, and answering
 * feature checks that take no user ID, alongside a CurrentUser property.
 */
namespace Galnevel.Security
{
    using System.Collections.Generic;

    public interface ISecurityProvider
    {
        bool Validate(string userID, string password);

        bool ResetPassword(string userID, string oldPassword, string newPassword);

        Dictionary<string, object> GetUserProfile(string userID, params string[] profileKeys);

        long[] GetFeatures(string userID);

        void MinusUserSate(string userID, AppUserState userState);

        void PlusUserSate(string userID, AppUserState userState);

        AppUserState GetUserState(string userID);

        void SetUserState(string userID, AppUserState userState);

        bool IsFeatureAllowed(params long[] validateFeatureIDList);

        AppUser CurrentUser { get; }

        void Clear();
    }

    /// <summary>
    /// The values combine bitwise, so Normal|FeatureChanged is 3, and UnKnow (0) means no flags.
    /// </summary>
    [System.Flags]
    public enum AppUserState
    {
        UnKnow = 0,
        Normal = 1,
        FeatureChanged = 2
    }
}
