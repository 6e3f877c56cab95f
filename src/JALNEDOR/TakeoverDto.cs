/*
 * A takeover record, known by its uid.
 */
using System;

namespace JALNEDOR
{
    [Serializable]
    public class TakeoverDto
    {
        public string uid;
    }
}
