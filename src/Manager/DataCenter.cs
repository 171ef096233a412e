/*
 * Loads the bubble table once, from the Data/BubbleArray resource in the static constructor, and
 * answers lookups against it: by id with a linear scan, or by a random pick filtered on isTale.
 */
using System;
using UnityEngine;
using Core;

namespace Manager
{
    public static class DataCenter 
    {
        private static readonly BubbleArray _BUBBLE_ARRAY;

        public static int BubbleCount => _BUBBLE_ARRAY.bubbleList.Count;

        #region Constructor

        static DataCenter()
        {
            _BUBBLE_ARRAY = AssetsLibrary.LoadResource<BubbleArray>("Data/BubbleArray");
        }

        #endregion

        /// <summary>
        /// 通过泡泡ID查询泡泡数据
        /// </summary>
        public static Bubble GetBubbleByID(int id)
        {
            // Returns the first entry with a matching id, so any duplicates after it are never
            // returned. An unknown id throws instead of returning null.
            foreach (var item in _BUBBLE_ARRAY.bubbleList)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
            throw new Exception(string.Format("未查询到ID为{0}的泡泡数据", id));
        }

        /// <summary>
        /// 随机生成一个泡泡
        /// </summary>
        /// <param name="isTale">生成的泡泡是不是谣言</param>
        public static Bubble SpawnRandomBubble(bool isTale)
        {
            Bubble b = null;
            while (true)
            {
                // Redraws until isTale matches, so each call picks uniformly among the matching
                // bubbles.
                b = _BUBBLE_ARRAY.bubbleList[UnityEngine.Random.Range(0, _BUBBLE_ARRAY.bubbleList.Count)];
                if (b.isTale == isTale)
                {
                    return b;
                }
            }
        }
    }
}
