/*
 * Exception type carrying an ExceptionLevel; every constructor forwards to Exception and leaves
 * Level at its default, so only derived classes can change it.
 */
using System;
using System.Security.Permissions;

namespace Galnevel.Core
{
    public class EIException : Exception
    {
        #region Constructors

        public EIException() 
            : base()
        { }

        public EIException(string message)
            : base(message) 
        { }

        public EIException(string message, Exception ex)
            : base(message, ex) 
        { }

        #endregion

        private ExceptionLevel _Level;
        public ExceptionLevel Level { get => _Level; protected set => _Level = value; }
    }
}
