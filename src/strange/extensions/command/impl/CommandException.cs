/*
 * Exception for command failures that carries a message and a CommandExceptionType, read or set
 * through type.
 */
using System;
using strange.extensions.command.api;

namespace strange.extensions.command.impl
{
	public class CommandException:Exception
	{

		public CommandException(){}

		public CommandException(string message, CommandExceptionType exceptionType) : base(message)
		{
			type = exceptionType;
		}

		public CommandExceptionType type { get; set; }

	}
}
