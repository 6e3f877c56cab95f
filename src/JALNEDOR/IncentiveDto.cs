/*
 * One promotion: the dialog texts and the store page it opens.
 */
using System;

namespace JALNEDOR
{
    [Serializable]
    public class IncentiveDto
    {
        public int id;
        public string title;
        public string message;
        public string textOk;
        public string textNg;
        public string url;
    }
}
