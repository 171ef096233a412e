using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Character;
using Core;
using Example;
using Manager;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scripts keep static events and singletons: one test at a time, each from a new start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Plays the game through the example's commands, as the two players do.</summary>
    static class Play
    {
        public static BattleManager Battle => BattleManager.INSTANCE;
        public static CharacterManager Attacker => CharacterManager.INSTANCE;
        public static BubbleInstance[] Bubbles => Object.FindObjectsOfType<BubbleInstance>();
        public static EDirection[] Prompts => Attacker.characterUIQueue.Select(p => p.GetComponent<BaseCharacter>().direction).ToArray();
        public static float MarkerX => Attacker.pointGo.transform.position.x;
        public static GameObject Flying => Attacker.characterQueue.Peek();

        public static string Do(string command) => Game.Do(command);

        /// <summary>A new start of the program at the menu, with its own PlayerPrefs file.</summary>
        public static void Menu(string prefs = null)
        {
            PlayerPrefs.FilePath = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
            Game.Start();
        }

        public static void Scene(string prefs = null)
        {
            Menu(prefs);
            Do("button Start");
        }

        public static void Match()
        {
            Scene();
            Do("button StarGame");
        }

        public static string Key(EDirection direction) => "key " + direction + "Arrow";
        public static string Wrong(EDirection direction) => Key((EDirection)(((int)direction + 1) % 4));

        public static void Answer()
        {
            foreach (var direction in Prompts)
                Do(Key(direction));
        }

        /// <summary>Presses Space once the marker (6 a second) stands at x.</summary>
        public static string SpaceAt(float x)
        {
            Until(() => MarkerX >= x - 0.05f);
            return Do("key Space");
        }

        /// <summary>The Perfect zone is 14 to 16.</summary>
        public static string Perfect()
        {
            Answer();
            return SpaceAt(15);
        }

        /// <summary>Presses the front flying prompt's arrow once it (9 a second) stands at x.</summary>
        public static string ArrowAt(float x)
        {
            Until(() => Attacker.characterQueue.Count > 0 && Flying.transform.position.x >= x - 0.1f);
            return Do(Key(Flying.GetComponent<BaseCharacter>().direction));
        }

        public static bool Until(Func<bool> condition, float seconds = 10)
        {
            for (int frame = 0; frame < seconds * 60 && !condition(); frame++)
                Do("wait 0");
            return condition();
        }

        /// <summary>The sound effects of the screen's frame, in order.</summary>
        public static string[] Sounds(string screen) =>
            screen.Split('\n').Single(l => l.StartsWith("sound")).Split('[', ']')[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);

        /// <summary>The attacker's clips among the frame's sounds.</summary>
        public static string[] Clips(string screen) =>
            Sounds(screen).Where(new[] { "KeyCode", "Perfect", "Good", "Missing", "Combo" }.Contains).ToArray();

        /// <summary>Words queued after the screen's frame, with those that the crowd fired in it.</summary>
        public static int Tales(string screen) => Battle.TaleCount + Sounds(screen).Count(s => s == "ShootTale_Bubble");
        public static int KindWords(string screen) => Battle.GoodWordCount + Sounds(screen).Count(s => s == "ShootGoodWood_Bubble");

        /// <summary>Fires a bubble from the crowd's row, as People does.</summary>
        public static BubbleInstance Spawn(int id, int hp = 1, float x = 0, float y = 1)
        {
            var bubble = Object.Instantiate(AssetsLibrary.LoadResource<BubbleInstance>(GameConstant.BUBBLE_PREFAB));
            bubble.InitBubble(id, hp);
            bubble.transform.position = new Vector3(x, y);
            bubble.ShootToTarget();
            return bubble;
        }

        public static string Click(BubbleInstance bubble) =>
            Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", bubble.transform.position.x, bubble.transform.position.y));

        /// <summary>Presses AddConsensus until the meter stands at 100.</summary>
        public static void ToTheTop()
        {
            for (int i = 0; i < 10 && Battle.Consensus < 100; i++)
                Do("button AddConsensus");
        }

        /// <summary>Lets the game run while the defender pops each tale as it comes.</summary>
        public static void Defend(float seconds)
        {
            for (int frame = 0; frame < seconds * 60; frame++)
                if (Bubbles.Where(b => b.IsTale).OrderBy(b => -b.transform.position.y).FirstOrDefault() is var tale && tale != null)
                    Click(tale);
                else
                    Do("wait 0");
        }

        /// <summary>Clicks tales of five hit points until the item's stock reaches count.</summary>
        public static void Earn(int item, int count = 1)
        {
            for (int tries = 0; tries < 300 && Battle.itemCount[item] < count; tries++)
            {
                var bubble = Spawn(1003, 5);
                for (int i = 0; i < 5; i++)
                    Click(bubble);
            }
        }

        public static T Field<T>(object target, string name) => (T)Game.Field(target, name);
    }
}
