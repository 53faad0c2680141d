using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// An item found at a map location, as the content sync delivered it.
	/// </summary>
	public sealed class LocationItem
	{
		private readonly MapLocationItemVO _vo;

		public LocationItem(MapLocationItemVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}
	}
}
