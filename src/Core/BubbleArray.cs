using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// An asset that holds the bubble definitions as a list.
    /// </summary>
    public class BubbleArray : ScriptableObject
    {
        public List<Bubble> bubbleList;
    }
}
