/*
 * Checks the menu's buttons and the game scene's first frame: each of three buttons loads
 * GameScene01, the earlier scenes leave their handlers valid, Exit and QuitGame request a quit,
 * and a fresh scene is in play with one prompt.
 */
using Manager;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartOptionsAndDevelopersLoadTheGameScene()
        {
            foreach (var button in new[] { "Start", "Options", "Developers" })
            {
                Menu();
                // The button's screen must begin with the scene load; one frame lets the load
                // finish before the next start.
                Assert.StartsWith("scene GameScene01", Do("button " + button));
                Do("wait 0");
            }

            // The scenes loaded before leave no handlers on the static events.
            foreach (System.Delegate e in new System.Delegate[] { EventManager.RefreshItemEvent, EventManager.GameStateChangeEvent, EventManager.ConsensusUpdateEvent })
                Assert.All(e.GetInvocationList(), handler => Assert.True((Object)handler.Target != null));
        }

        [Fact]
        public void ExitAndQuitGameEndTheProgram()
        {
            Menu();
            Do("button Exit");
            Assert.True(Engine.QuitRequested);

            // A new start clears QuitRequested, so the check after QuitGame tests that button
            // alone.
            Scene();
            Assert.False(Engine.QuitRequested);
            Do("button QuitGame");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void TheGameSceneOpensReadyForKeys()
        {
            Scene();
            // Answering the single opening prompt must empty the queue.
            Assert.True(Attacker.isGameing);
            Assert.Single(Prompts);
            Assert.True(Attacker.pointGo != null);

            Answer();
            Assert.Empty(Prompts);
        }
    }
}
