/*
 * A custom exception type whose constructors pass any message and inner cause to System.Exception.
 */
using System;
namespace GalnoRex
{
	public class GalnoRexException : System.Exception
	{
		public GalnoRexException()
		{
		}

		public GalnoRexException(string message)
			: base(message)
		{
		}

		public GalnoRexException(string message, System.Exception inner)
			: base(message, inner)
		{
		}
	}
}
