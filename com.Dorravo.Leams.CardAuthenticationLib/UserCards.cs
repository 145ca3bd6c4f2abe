/*
 * Holds a map from card number to a string. Add overwrites an existing key instead of throwing,
 * and Init replaces the map with a copy of another instance's map.
 */
using System.Collections.Generic;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class UserCards
    {
        Dictionary<uint, string> _userCardList;

        public UserCards()
        {
            _userCardList = new Dictionary<uint, string>();
        }

        /// <summary>
        /// Returns the live dictionary, so callers can change its contents directly.
        /// </summary>
        public Dictionary<uint, string> UserCardList
        {
            get
            {
                return _userCardList;
            }
        }

        /// <summary>
        /// Copies the entries, so later Adds on either instance don't affect the other.
        /// </summary>
        public void Init(UserCards src)
        {
            _userCardList = new Dictionary<uint, string>(src.UserCardList);
        }

        public void Add(uint key, string value)
        {
            _userCardList[key] = value;
        }

        public void Clear()
        {
            _userCardList.Clear();
        }
    }
}
