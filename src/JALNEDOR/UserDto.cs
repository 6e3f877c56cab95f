/*
 * The player's account ids: the API key, the takeover serial and the friend search code.
 */
using System;

namespace JALNEDOR
{
    [Serializable]
    public class UserDto
    {
        public string generateId;
        public string publicId;
        public string friendId;
    }
}
