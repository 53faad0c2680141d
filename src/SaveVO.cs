/*
 * Holds a DateTime alongside a string of data.
 */
using System;

public class SaveVO
{
	public DateTime date { get; set; }
	
	public string data { get; set; }
}
