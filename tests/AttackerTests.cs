using System.Linq;
using Character;
using Core;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    /// <summary>The keyboard player: prompts, timing, rounds, combos, Joy mode and the tutorial.</summary>
    public class AttackerTests
    {
        /// <summary>
        /// After two Perfects there are two prompts, and the right key for the front one drops only
        /// that one. A wrong key for the next prompt is a miss: combo returns to 0, shandian hides
        /// and two prompts are dealt again.
        /// </summary>
        [Fact]
        public void ArrowsClearPromptsAndAWrongOneIsAMiss()
        {
            Match();
            Perfect();
            Perfect();
            var prompts = Prompts;
            Assert.Equal(2, prompts.Length);
            Assert.True(Attacker.shandian.activeSelf);

            Do(Key(prompts[0]));
            Assert.Equal(new[] { prompts[1] }, Prompts);

            var screen = Do(Wrong(prompts[1]));
            Assert.Equal(new[] { "KeyCode", "Missing" }, Clips(screen));
            Assert.Equal(2, KindWords(screen));
            Assert.Equal(0, Attacker.combo);
            Assert.False(Attacker.shandian.activeSelf);
            Assert.Equal(2, Prompts.Length);
        }

        /// <summary>
        /// After Answer, a Space with the marker at x 15 is Perfect: the clips are KeyCode then
        /// Perfect, combo becomes 1 and the screen shows two tales.
        /// </summary>
        [Fact]
        public void SpaceInThePerfectZoneQueuesTales()
        {
            Match();
            Answer();
            var screen = SpaceAt(15);

            Assert.Equal(new[] { "KeyCode", "Perfect" }, Clips(screen));
            Assert.Equal(1, Battle.Round);
            Assert.Equal(1, Attacker.combo);
            Assert.Equal(2, Tales(screen));
            Assert.Single(Prompts);
        }

        [Fact]
        public void SpaceIsJudgedByZoneAndPendingPrompts()
        {
            Match();
            Perfect();
            Perfect();

            // Prompts left: a miss, whatever the marker.
            Until(() => MarkerX >= 15);
            var screen = Do("key Space");
            Assert.Equal(new[] { "KeyCode", "Missing" }, Clips(screen));
            Assert.Equal(0, Attacker.combo);

            // Good (12 to 18 outside Perfect): tales for each prompt, the combo breaks, the round stays.
            Perfect();
            Answer();
            // 12.45 lies in the 12 to 18 Good span but short of the Perfect zone. The press
            // therefore adds 2 × 2 tales to the TaleCount read before it, and round 3 is kept.
            Until(() => MarkerX >= 12.45f);
            int tales = Battle.TaleCount;
            screen = Do("key Space");
            Assert.Equal(new[] { "KeyCode", "Good" }, Clips(screen));
            Assert.Equal(tales + 2 * 2, Tales(screen));
            Assert.Equal(0, Attacker.combo);
            Assert.Equal(3, Battle.Round);

            // Before the Good zone: a miss.
            Answer();
            // x 6 is below 12, where Good begins, so the press is a miss and the round stays at 3.
            screen = SpaceAt(6);
            Assert.Equal(new[] { "KeyCode", "Missing" }, Clips(screen));
            Assert.Equal(3, Battle.Round);
        }

        [Fact]
        public void ARunOutMarkerIsOneMiss()
        {
            Match();
            Perfect();
            var marker = Attacker.pointGo;
            // Zero waits advance frame by frame until pointGo is replaced, for at most 300 frames.
            // A marker that runs out unpressed must give a single Missing clip with no KeyCode
            // clip before it.
            string screen = Do("wait 0");
            for (int frame = 0; frame < 300 && Attacker.pointGo == marker; frame++)
                screen = Do("wait 0");

            Assert.Equal(new[] { "Missing" }, Clips(screen));
            Assert.Equal(2, KindWords(screen));
            Assert.Single(Prompts);
        }

        [Fact]
        public void TJumpsToRoundThirteen()
        {
            Match();
            Perfect();
            // T sets round 13. A wrong key then forces a new deal, which must have 4 prompts and a
            // marker with velocity.x 7, as the table in the next test has for round 13. After
            // StarGame and T again, the speed must be 7 once more.
            Do("key T");
            Assert.Equal(13, Battle.Round);

            Do(Wrong(Prompts[0]));
            Assert.Equal(4, Prompts.Length);
            Assert.Equal(7, Attacker.pointGo.GetComponent<Rigidbody2D>().velocity.x, 3);

            // A new match raises the speed there again.
            Do("button StarGame");
            Do("key T");
            Do(Wrong(Prompts[0]));
            Assert.Equal(7, Attacker.pointGo.GetComponent<Rigidbody2D>().velocity.x, 3);
        }

        [Fact]
        public void RoundsSetThePromptCountAndMarkerSpeed()
        {
            Match();
            Perfect();
            // Each tuple is round, prompt count and marker speed. The round is set directly, and a
            // wrong key forces a new deal that is then checked. For example, round 11 gives 4
            // prompts at speed 6 and round 23 gives 5 at speed 9. Round 13 appears twice in a row,
            // and both times the speed must be 7.
            foreach (var (round, prompts, speed) in new[] { (1, 1, 6), (2, 2, 6), (6, 2, 6), (7, 3, 6), (10, 3, 6), (11, 4, 6),
                (13, 4, 7), (13, 4, 7), (14, 4, 7), (18, 4, 8), (19, 4, 8), (20, 5, 8), (23, 5, 9) })
            {
                Battle.Round = round;
                Do(Wrong(Prompts[0]));
                Assert.Equal(prompts, Prompts.Length);
                Assert.Equal(speed, Attacker.pointGo.GetComponent<Rigidbody2D>().velocity.x, 3);
            }
        }

        [Fact]
        public void ThreePerfectsInARowSwitchToJoyMode()
        {
            Match();
            Perfect();
            // comboo shows from the first Perfect with the text 1, and shandian shows from the
            // second. The third Perfect adds the Combo clip, swaps shandian for huo and sets
            // gameModel to Joy.
            Assert.True(Attacker.comboo.activeSelf);
            Assert.Equal("1", Attacker.combootext.text);
            Assert.False(Attacker.shandian.activeSelf);

            Perfect();
            Assert.True(Attacker.shandian.activeSelf);
            Assert.False(Attacker.huo.activeSelf);

            var screen = Perfect();
            Assert.Equal(new[] { "KeyCode", "Perfect", "Combo" }, Clips(screen));
            Assert.Equal("3", Attacker.combootext.text);
            Assert.True(Attacker.huo.activeSelf);
            Assert.False(Attacker.shandian.activeSelf);
            Assert.Equal(EGameModel.Joy, Attacker.gameModel);
        }

        [Fact]
        public void JoyModeJudgesFlyingPromptsInThePerfectZone()
        {
            Match();
            Perfect();
            // K enters Joy mode directly, leaving the prompt queue empty.
            Do("key K");
            Assert.Equal(EGameModel.Joy, Attacker.gameModel);
            Assert.Empty(Prompts);

            Do("wait 0.1");
            var front = Flying;
            // After 0.1 s the front flying prompt is taken, and an arrow at x 13.5 is Perfect with
            // two or three bubble sounds. Afterwards the earlier reference compares equal to null.
            var screen = ArrowAt(13.5f);
            Assert.Equal(new[] { "KeyCode", "Perfect" }, Clips(screen));
            Assert.InRange(Sounds(screen).Count(s => s == "ShootTale_Bubble"), 2, 3);
            Assert.True(front == null);
        }

        [Fact]
        public void JoyModeMissesAndGoodsAndItsEnd()
        {
            Match();
            Perfect();
            Do("key K");

            // Good (9 to 18 outside Perfect): one bonus bubble.
            var screen = ArrowAt(10);
            Assert.Equal(new[] { "KeyCode", "Good" }, Clips(screen));
            Assert.InRange(Sounds(screen).Count(s => s == "ShootTale_Bubble"), 1, 2);

            // Before the Good zone, or the wrong arrow: a miss that removes the prompt.
            var front = Flying;
            // Waiting until the front prompt reaches x 4 keeps it before the Good zone, which
            // starts at 9, so even its correct key is a miss.
            Until(() => Flying.transform.position.x >= 4);
            screen = Do(Key(front.GetComponent<BaseCharacter>().direction));
            Assert.Equal(new[] { "KeyCode", "Missing" }, Clips(screen));
            front = Flying;
            screen = Do(Wrong(front.GetComponent<BaseCharacter>().direction));
            Assert.Equal(new[] { "KeyCode", "Missing" }, Clips(screen));
            // The wrong arrow also takes the prompt away, so the earlier reference compares equal
            // to null.
            Assert.True(front == null);

            // After 5 s no prompt is fired; those past the missing zone are misses, then Normal returns.
            Until(() => Attacker.gameModel == EGameModel.Normal);
            // Once Normal returns, characterQueue is empty, the view root is active and one prompt
            // is dealt.
            Assert.Empty(Attacker.characterQueue);
            Assert.True(Attacker.characterViewRoot.gameObject.activeSelf);
            Assert.Single(Prompts);
        }

        [Fact]
        public void ARestartInJoyModeGivesPromptsAtOnce()
        {
            Match();
            Perfect();
            Do("key K");
            // 2 s in Joy mode plus the later 3.2 s wait makes 5.2 s, past the 5 s Joy span.
            Do("wait 2");
            Do("button Pause");
            Do("button Restart");
            // The restart must give Normal at once, with one prompt and perfectQTE hidden.
            Assert.Equal(EGameModel.Normal, Attacker.gameModel);
            Assert.Single(Prompts);
            Assert.False(Attacker.perfectQTE.activeSelf);
            var (prompt, marker) = (Attacker.characterUIQueue.Peek(), Attacker.pointGo);

            // The old Joy timer would end here and refresh the set again.
            Do("wait 3.2");
            // Over the 3.2 s wait, the front prompt and pointGo must stay the same objects.
            Assert.Equal(prompt, Attacker.characterUIQueue.Peek());
            Assert.Equal(marker, Attacker.pointGo);
        }

        [Fact]
        public void TheTutorialRestartsOnAMistakeAndEndsOnThePerfect()
        {
            Match();
            Do("button AddConsensus");
            // After AddConsensus, a wrong key sets Consensus to 50, sets Chongkai and shows
            // Xinshou. A Perfect then clears both.
            Do(Wrong(Prompts[0]));
            Assert.Equal(50, Battle.Consensus);
            Assert.True(Attacker.Chongkai);
            Assert.True(Attacker.Xinshou.activeSelf);

            Perfect();
            Assert.False(Attacker.Chongkai);
            Assert.False(Attacker.Xinshou.activeSelf);
        }
    }
}
