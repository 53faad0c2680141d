using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A map location the content sync delivered.
	/// </summary>
	public sealed class MapLocation
	{
		private readonly MapLocationVO _vo;

		public MapLocation(MapLocationVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}
	}
}
