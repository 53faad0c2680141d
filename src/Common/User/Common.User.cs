/*
 * Holds the player's id, name and server state; the constructor leaves Id at zero, Name empty and
 * the state freshly created.
 */
using Common.Http.Request;
using RSG;
using UnityEngine;
using Common.Http;
using Common.Content;
using Zenject;

namespace Common.User
{
	public class Player
	{
		public readonly uint Id;

		public string Name { get; set; }
        public GalnoRex.MeResponseVO.State PlayerState { get; set; }

        [Inject]
		public Player()
		{
			Name = string.Empty;
			Id = 0;
            PlayerState = new GalnoRex.MeResponseVO.State();
		}
    }
}
