/*
 * An EIException subtype whose constructors all chain to the two-argument one, which sets Level to
 * ExceptionLevel.RequireCredential once the base constructor has run.
 */
using System;

namespace Galnevel.Core
{
    public class RequireCredentialException:EIException
    {
        public RequireCredentialException()
            : this(string.Empty, null)
        { }

        public RequireCredentialException(string message)
            : this(message, null)
        { }

        public RequireCredentialException(string message, Exception ex)
            : base(message, ex)
        {
            Level = ExceptionLevel.RequireCredential;
        }
    }
}
