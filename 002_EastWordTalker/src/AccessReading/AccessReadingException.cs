using System;

namespace East.WordTalker.AccessReading
{
	/// <summary>
	/// An error the book service answered; Message is the service's message.
	/// </summary>
	public class AccessReadingException : Exception
	{
		public AccessReadingException(string message) : base(message)
		{
		}
	}
}
