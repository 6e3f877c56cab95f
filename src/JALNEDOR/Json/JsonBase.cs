/*
 * Base of every server answer. JsonController fills ServerDatetime from the answer's
 * "server_datetime" string, because JsonUtility cannot read a DateTime.
 */
using System;

namespace JALNEDOR.Json
{
    [Serializable]
    public class JsonBase
    {
        public DateTime ServerDatetime;
    }
}
