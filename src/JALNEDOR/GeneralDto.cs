/*
 * One general setting row; what the strings and ints mean depends on id.
 */
using System;

namespace JALNEDOR
{
    [Serializable]
    public class GeneralDto
    {
        public int id;
        public bool active;
        public string string1;
        public string string2;
        public string string3;
        public string string4;
        public string string5;
        public int int1;
        public int int2;
        public int int3;
        public int int4;
    }
}
