/*
 * Exception for context failures that carries a message and a ContextExceptionType, read or set
 * through type.
 */
using System;
using strange.extensions.context.api;

namespace strange.extensions.context.impl
{
    public class ContextException : Exception
    {
        public ContextException()
        {
        }

        public ContextException(string message, ContextExceptionType exceptionType) : base(message)
        {
            type = exceptionType;
        }

        public ContextExceptionType type { get; set; }
    };
}
