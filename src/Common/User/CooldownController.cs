using System;
using System.Collections.Generic;

namespace Common.User
{
    /// <summary>
    /// Keeps, for each content item with a cooldown, the time at which the cooldown the backend
    /// reported ends.
    /// </summary>
    public class CooldownController
    {
        #region Fields

        private readonly Dictionary<uint, DateTime> _cooldownEnds = new Dictionary<uint, DateTime>();

        #endregion

        #region Methods

        /// <summary>
        /// Starts the item's cooldown of duration seconds from now, in place of any earlier one.
        /// </summary>
        public void SetCooldown(uint id, int duration)
        {
            _cooldownEnds[id] = DateTime.UtcNow.AddSeconds(duration);
        }

        #endregion
    }
}
