using System;

namespace Core
{
    /// <summary>
    /// Serializable, so a BubbleArray asset can store these in its list.
    /// </summary>
    [Serializable]
    public class Bubble
    {
        public int id;
        public string info;
        /// <summary>
        /// 是不是谣言
        /// </summary>
        public bool isTale;
        public EBubbleType bubbleType;
    }
}
