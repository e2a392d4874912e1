/*
 * Exception type whose only constructor takes a message string.
 */
using System;

namespace Oblerio.DRAVABEX.Shared.Controls.Commands.AddOn
{
	public class CommandException : Exception
	{
		public CommandException(string message) : base(message)
		{
		}
	}
}
