/*
 * Server answer carrying the player's account ids.
 */
using JALNEDOR.Json;

namespace JALNEDOR
{
    public class UserJson : JsonBase
    {
        public UserDto user;
    }
}
