/*
 * Plays the mouse player's side through Play's commands: each test opens a fresh match with Match
 * and usually makes a Perfect hit, then clicks bubbles, earns items and presses item buttons or
 * right click. It checks the consensus, hit points, item stock, sounds and box widgets that
 * result. Bubbles are either placed with Spawn at known spots or waited for with Until, so the
 * checks don't rest on the crowd's random timing.
 */
using System.Linq;
using Example;
using Manager;
using UnityEngine;
using Xunit;
using static Tests.Play;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The mouse player: clicks, items, their buttons and the right click.</summary>
    public class DefenderTests
    {
        /// <summary>
        /// Sums all three entries of itemCount, so a drop of any item shows as a rise of one
        /// without knowing which item the random draw picked.
        /// </summary>
        static int Stock => Battle.itemCount.Sum();

        [Fact]
        public void ClickingATalePopsItAndRaisesTheConsensus()
        {
            Match();
            Perfect();
            // Until steps single frames for at most 20 seconds (1200 frames) and returns false if
            // no tale has appeared by then.
            Assert.True(Until(() => Bubbles.Any(b => b.IsTale), 20));
            var tale = Bubbles.First(b => b.IsTale);
            int consensus = Battle.Consensus;

            // The returned screen is the frame of the click; its sound list tells how many kind
            // words landed in that same frame, e.g. 50 before and one landing gives 50 + 1 + 10 =
            // 61.
            var screen = Click(tale);
            // Kind words that land in the same frame add 10 each.
            Assert.Equal(consensus + 1 + 10 * Sounds(screen).Count(s => s == "LargeBubbleSmaller_Bubble"), Battle.Consensus);
            Assert.Contains("ClickBubble_Bubble", Sounds(screen));
            Assert.Equal(new[] { "click" }, tale.GetComponent<Animator>().triggers);
            // Unity's overloaded == makes a destroyed object equal null, so this holds once the
            // click has popped the tale.
            Assert.True(tale == null);
            Assert.NotEmpty(Object.FindObjectsOfType<effectboom>());

            // Clicking empty space at (30, 30) must play no click sound and leave _combo, read by
            // name through Field, unchanged.
            int clicks = Field<int>(Battle, "_combo");
            Assert.DoesNotContain("ClickBubble_Bubble", Sounds(Do("click 30 30")));
            Assert.Equal(clicks, Field<int>(Battle, "_combo"));
        }

        [Fact]
        public void ClicksWearTalesDownAndEveryFifthGivesAnItem()
        {
            Match();
            // A kind word (id 1001) with one hit point keeps its Hp and stays alive when clicked,
            // so only tales are worn down.
            var kind = Spawn(1001, 1, -8);
            Click(kind);
            Assert.Equal(1, kind.Hp);
            Assert.True(kind != null);

            // A tale with 4 hit points: the loop clicks three times, checking Hp 3, 2, 1 with no
            // item given; the next click, the fifth of the test, pops it and gives exactly one
            // item.
            var tale = Spawn(1003, 4);
            for (int hp = 3; hp > 0; hp--)
            {
                Click(tale);
                Assert.Equal(hp, tale.Hp);
                Assert.Equal(0, Stock);
            }
            Click(tale);
            Assert.True(tale == null);
            Assert.Equal(1, Stock);
            // With a stock of 1, IndexOf(1) finds the item that was drawn; its box must show "1"
            // and an interactable button.
            int item = Battle.itemCount.ToList().IndexOf(1);
            Assert.Equal("1", Field<TMPro.TMP_Text>(Scenes.itemBoxes[item], "_count").text);
            Assert.True(Field<UnityEngine.UI.Button>(Scenes.itemBoxes[item], "_btn").interactable);
        }

        [Fact]
        public void ItemsComeSixtyThirtyAndTenInAHundred()
        {
            Match();
            Perfect();
            var given = new int[3];
            // Each of 300 tales with 5 hit points is clicked five times and must give exactly one
            // item; at 60, 30 and 10 in a hundred the means are 180, 90 and 30, and the ranges
            // leave room for random spread.
            for (int i = 0; i < 300; i++)
            {
                // Clone keeps a snapshot, since itemCount is the live array the clicks change.
                var before = (int[])Battle.itemCount.Clone();
                var tale = Spawn(1003, 5);
                for (int click = 0; click < 5; click++)
                    Click(tale);
                for (int item = 0; item < 3; item++)
                    given[item] += Battle.itemCount[item] - before[item];
            }
            Assert.Equal(300, given.Sum());
            Assert.InRange(given[0], 140, 220);
            Assert.InRange(given[1], 55, 125);
            Assert.InRange(given[2], 10, 55);
        }

        [Fact]
        public void ItemButtonsUseTheirItemAndCoolDown()
        {
            Match();
            Perfect();
            // Clicks 5-hit-point tales until at least two rockets (item 1) are held, giving up
            // after 300 tales.
            Earn(1, 2);
            int rockets = Battle.itemCount[1];
            var box = Scenes.itemBoxes[1];
            var button = Field<UnityEngine.UI.Button>(box, "_btn");
            var mask = Field<UnityEngine.UI.Image>(box, "_mask");

            // Using a rocket spends one, plays Rocket_Mouse and turns the button off while the
            // mask shows the cooldown.
            Assert.Contains("Rocket_Mouse", Sounds(Do("button Rocket")));
            Assert.Equal(rockets - 1, Battle.itemCount[1]);
            Assert.False(button.interactable);
            Do("wait 1.55");
            // 1.55 seconds after the rocket, exactly five kind words stand below y 1.1, and the
            // mask's fill is near 0.3.
            Assert.Equal(5, Bubbles.Count(b => !b.IsTale && b.transform.position.y < 1.1f));
            Assert.InRange(mask.fillAmount, 0.25f, 0.35f);
            // Zeroing the other two items leaves only rockets, so an unchanged rocket count after
            // the right click shows that a cooling item is skipped.
            Battle.itemCount[0] = Battle.itemCount[2] = 0;
            Do("rightclick");
            Assert.Equal(rockets - 1, Battle.itemCount[1]);

            Do("wait 3.5");
            Assert.Equal(0, mask.fillAmount);
            // Once the mask is empty the button comes back only if a rocket is left, e.g. 2 held,
            // 1 spent, button on.
            Assert.Equal(rockets > 1, button.interactable);
        }

        [Fact]
        public void ACoolingItemButtonStaysOffWhenTheItemsChange()
        {
            Match();
            Perfect();
            // Two red envelopes are earned and one is used; earning a rocket then changes the item
            // counts while the envelope is cooling.
            Earn(0, 2);
            var button = Field<UnityEngine.UI.Button>(Scenes.itemBoxes[0], "_btn");
            Do("button RedEnvelope");
            Earn(1, Battle.itemCount[1] + 1);
            int envelopes = Battle.itemCount[0];
            Assert.False(button.interactable);
            // Pressing the cooling envelope button again must spend nothing.
            Do("button RedEnvelope");
            Assert.Equal(envelopes, Battle.itemCount[0]);
        }

        [Fact]
        public void RightClickUsesAReadyItem()
        {
            Match();
            Perfect();
            // Every sound an item use can play; with no items a right click plays none of them.
            string[] itemSounds = { "LuckyMoney_Mouse_0", "LuckyMoney_Mouse_1", "LuckyMoney_Mouse_2", "Rocket_Mouse", "Mute_Mouse" };
            Assert.Empty(Sounds(Do("rightclick")).Intersect(itemSounds));

            // Earn may give other items on the way, but the right click must still spend exactly
            // one and play exactly one item sound.
            Earn(0);
            int stock = Stock;
            var screen = Do("rightclick");
            Assert.Equal(stock - 1, Stock);
            Assert.Single(Sounds(screen).Intersect(itemSounds));
        }

        [Fact]
        public void RedEnvelopesSweepAndPopTalesOnly()
        {
            Match();
            Perfect();
            Earn(0);
            // The tale stands at (10, 3) and the kind word at (10, 1); the envelope's sweep must
            // leave the kind word at 0.2 seconds and have popped the tale by 0.6 seconds.
            var tale = Spawn(1003, 1, 10, 3);
            var kind = Spawn(1001, 1, 10, 1);
            Do("button RedEnvelope");
            Do("wait 0.2");
            Assert.True(kind != null);
            Do("wait 0.4");
            Assert.True(tale == null);
            Assert.NotEmpty(Object.FindObjectsOfType<effectboom>());

            Do("wait 3.4");
            // Four seconds after use, exactly 30 LuckyMoney objects are on screen.
            Assert.Equal(30, Object.FindObjectsOfType<LuckyMoney>().Length);
        }

        [Fact]
        public void MuteIgnoresTheAttackersKeysForAWhile()
        {
            Match();
            Perfect();
            Earn(2);
            Perfect();
            // While Jinyan is shown, the right arrow key for the first prompt leaves the prompt
            // queue unchanged.
            Do("button Mute");
            Assert.True(Battle.Jinyan.activeSelf);
            var prompts = Prompts;
            Do(Key(prompts[0]));
            Assert.Equal(prompts, Prompts);

            // After frozenTime seconds Jinyan is hidden and the same key takes the first prompt
            // off the queue.
            Do("wait " + Battle.frozenTime);
            Assert.False(Battle.Jinyan.activeSelf);
            Do(Key(prompts[0]));
            Assert.Equal(prompts.Skip(1), Prompts);
        }
    }
}
