using System;
using System.Security.Principal;

namespace Galnevel.Security
{
    /// <summary>
    /// The identity of a user who is not logged in.
    /// </summary>
    [Serializable]
    public class AnonymousIdentity : IIdentity
    {
        public string Name
        {
            get { return "Anonymous"; }
        }

        public string AuthenticationType
        {
            get { return string.Empty; }
        }

        public bool IsAuthenticated
        {
            get { return false; }
        }
    }
}
