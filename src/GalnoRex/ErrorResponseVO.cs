/*
 * Holds an error's code, message and stack trace; ToString shows the code and message in red.
 */
using System;

namespace GalnoRex
{
	
	public sealed class ErrorResponseVO
	{

		public string code { get; set;}
		public string message { get; set;}
		public string stack_trace { get; set;}

		public override string ToString()
		{
			return String.Format("<color=red>Error:{0}, {1}</color>", code, message);
		}
	}
}
