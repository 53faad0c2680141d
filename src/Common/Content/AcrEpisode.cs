using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// An episode the content sync delivered, found by any of its codes.
	/// </summary>
	public sealed class AcrEpisode
	{
		private readonly AcrEpisodeVO _vo;
		private readonly List<string> _acrCodes;

		public AcrEpisode(AcrEpisodeVO vo)
		{
			_vo = vo;
			_acrCodes = new[] { vo.acr_code }.Concat(vo.alternative_codes ?? new string[0]).ToList();
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		/// <summary>
		/// Its acr_code, then its alternative_codes.
		/// </summary>
		public IEnumerable<string> AcrCodes
		{
			get { return _acrCodes; }
		}
	}
}
