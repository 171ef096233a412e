/*
 * Holds the game's static event delegates, with one invoker per event. Subscribers add and remove
 * handlers with += and -=, as CharacterManager and LuckyMoney do. Each invoker passes its argument
 * to the handlers attached at that moment, in subscription order.
 */
using System;
using UnityEngine;
using Core;

namespace Manager
{
    public static class EventManager 
    {
        /// <summary>
        /// These are public delegate fields, not events, so any code can also assign or invoke them
        /// directly.
        /// </summary>
        public static Action<EGameState> GameStateChangeEvent;
        public static Action<EQTEState> QTEStateEvent;
        public static Action<bool> FreezeEvent;
        public static Action RefreshItemEvent;
        public static Action<int> ConsensusUpdateEvent;
        public static Action<bool> PlayEndVideoEvent;

        #region Event Invoker

        public static void InvokeGameStateChangeEvent(EGameState state)
        {
            GameStateChangeEvent?.Invoke(state);
        }

        public static void InvokeQTEStateEvent(EQTEState state)
        {
            QTEStateEvent?.Invoke(state);
        }

        public static void InvokeFreezeEvent(bool isFrozen)
        {
            FreezeEvent?.Invoke(isFrozen);
        }

        public static void InvokeRefreshItemEvent()
        {
            RefreshItemEvent?.Invoke();
        }

        public static void InvokeConsensusUpdateEvent(int value)
        {
            ConsensusUpdateEvent?.Invoke(value);
        }

        public static void InvokePlayEndVideoEvent(bool isWin)
        {
            
            PlayEndVideoEvent.Invoke(isWin);
        }
        #endregion
    }
}
