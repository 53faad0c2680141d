/*
 * Holds two lists of name parts, first names and middle names.
 */
using System.Collections.Generic;

namespace GalnoRex.Content {
	public class NamesVO {
		public List<string> middleNames { get; set; }

		public List<string> firstNames { get; set; }
	}
}
