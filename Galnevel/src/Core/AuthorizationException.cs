/*
 * An EIException subtype whose constructors all chain to the two-argument one, which sets Level to
 * ExceptionLevel.Authorization.
 */
using System;

namespace Galnevel.Core
{
    public class AuthorizationException:EIException
    {
        public AuthorizationException()
            : this(string.Empty, null)
        { }

        public AuthorizationException(string message)
            : this(message, null)
        { }

        public AuthorizationException(string message, Exception ex)
            : base(message, ex)
        {
            Level = ExceptionLevel.Authorization;
        }
    }
}
