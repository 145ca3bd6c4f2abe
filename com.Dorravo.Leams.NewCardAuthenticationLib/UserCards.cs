/*
 * Wraps a dictionary from unsigned card numbers to strings. Init replaces it with a copy of
 * another instance's entries, so later changes to either leave the other untouched. Add overwrites
 * an existing key instead of throwing.
 */
using System.Collections.Generic;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class UserCards
    {
        private Dictionary<uint, string> _userCardList = null;

        public UserCards()
        {
            _userCardList = new Dictionary<uint, string>();
        }

        public Dictionary<uint, string> UserCardList
        {
            get
            {
                return _userCardList;
            }
        }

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
