/*
 * Pairs response data with an optional error; HasError checks only that error is non-null. The
 * non-generic ResponseVO fixes data to string.
 */
using System;

namespace GalnoRex
{
	
	public class ResponseVO<T>
	{
		
		public bool HasError
		{
			get { return error != null; }
		}
		
		public ErrorResponseVO error { get; set; }
		
		public T data { get; set; }
		
		public override string ToString()
		{
			return String.Format("(data: {0}, error: {1})", data, error);
		}
	}
	
	public sealed class ResponseVO : ResponseVO<string>
	{
	}
}
