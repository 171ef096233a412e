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
                Assert.StartsWith("scene GameScene01", Do("button " + button));
            }
        }

        [Fact]
        public void ExitAndQuitGameEndTheProgram()
        {
            Menu();
            Do("button Exit");
            Assert.True(Engine.QuitRequested);

            Scene();
            Assert.False(Engine.QuitRequested);
            Do("button QuitGame");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void TheGameSceneOpensReadyForKeys()
        {
            Scene();
            Assert.True(Attacker.isGameing);
            Assert.Single(Prompts);
            Assert.True(Attacker.pointGo != null);

            Answer();
            Assert.Empty(Prompts);
        }
    }
}
