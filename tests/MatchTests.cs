/*
 * Tests the match flow: StarGame, Lesson and Restart resets, the crowd firing tales and kind
 * words, how bubbles are drawn, how tales and kind words move Consensus, the meter and music
 * bands, the end countdown and its two verdict screens, pause, volume settings and DataCenter's
 * bubble data. Most tests open with Match and a Perfect hit, drive frames with Do("wait ...") or
 * Defend, and read private fields by name through Field. Consensus starts at 50, and AddConsensus
 * raises it by 10 per press.
 */
using System;
using System.IO;
using System.Linq;
using Core;
using Example;
using Manager;
using UnityEngine;
using Xunit;
using static Tests.Play;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The match: its start, the crowd, the meter, the end, the buttons and the data.</summary>
    public class MatchTests
    {
        [Fact]
        public void StarGameAndLessonResetTheMatch()
        {
            // Changes each part of the match first: prompts answered, a key pressed, an item
            // earned, a bubble spawned and consensus raised, so the reset below has something to
            // undo in every part.
            Match();
            Perfect();
            Do("key T");
            Earn(0);
            Spawn(1001);
            Do("button AddConsensus");

            // StarGame must bring back consensus 50, round 0, no tales, a shown count of "0", no
            // items, no bubbles and a hidden lesson.
            Do("button StarGame");
            Assert.Equal(50, Battle.Consensus);
            Assert.Equal(0, Battle.Round);
            Assert.Equal(0, Battle.TaleCount);
            Assert.Equal("0", Scenes.taleCount.text);
            Assert.Equal(new[] { 0, 0, 0 }, Battle.itemCount);
            Assert.Empty(Bubbles);
            Assert.False(Battle.lesson.activeSelf);

            Do("button AddConsensus");
            // Lesson shows its panel and also puts the consensus raised to 60 back to 50.
            Do("button Lesson");
            Assert.True(Battle.lesson.activeSelf);
            Assert.Equal(50, Battle.Consensus);
        }

        [Fact]
        public void OneSpawnLoopAfterLessonAndRestarts()
        {
            // Three starts in a row, then 100 tales queued; 100 - TaleCount is the number fired in
            // two seconds, and the 3-to-4 range fits one loop, so extra loops left by the earlier
            // starts would fire more and fail it.
            Scene();
            Do("button Lesson");
            Do("button StarGame");
            Do("button Restart");
            Battle.AddBubble(true, 100);
            Do("wait 2");

            Assert.InRange(100 - Battle.TaleCount, 3, 4);
        }

        [Fact]
        public void TheCrowdFiresQueuedWords()
        {
            Match();
            Perfect();
            Assert.True(Until(() => Bubbles.Any(b => b.IsTale), 20));
            // Single requires exactly one tale on screen; it must stand in one of five lanes from
            // -8 to 8 at steps of 4, at y 1, with a red border and its data's text.
            var tale = Bubbles.Single(b => b.IsTale);
            var data = DataCenter.GetBubbleByID(Field<int>(tale, "_bubbleID"));
            Assert.True(data.isTale);
            Assert.Equal(1, Battle.TaleCount);
            Assert.Contains(tale.transform.position.x, new[] { -8f, -4f, 0f, 4f, 8f });
            Assert.Equal(1, tale.transform.position.y, 3);
            Assert.Equal(Color.red, Field<SpriteRenderer>(tale, "_borderSprite").color);
            Assert.Equal(data.info, Field<TMPro.TMP_Text>(tale, "_text").text);

            // A run-out marker queues kind words: green, from the shared spawn point.
            Assert.True(Until(() => Bubbles.Any(b => !b.IsTale), 20));
            var kind = Bubbles.First(b => !b.IsTale);
            Assert.Equal(Color.green, Field<SpriteRenderer>(kind, "_borderSprite").color);
            // Kind words come from x -10, whichever person queued them.
            Assert.Equal(-10, kind.transform.position.x, 3);

            // Words are queued on every person of the row, and the loop picks the last one too.
            var row = Field<System.Collections.Generic.List<People>>(Battle, "_peoples");
            // Resetting all but the last person leaves it the only source of words, so a fall in
            // its _taleCount can only come from the loop choosing it.
            Battle.AddBubble(true, 100);
            Assert.All(row, p => Assert.True(Field<int>(p, "_taleCount") > 0));
            var last = row.Last();
            row.Where(p => p != last).ToList().ForEach(p => p.ResetPeople());
            int left = Field<int>(last, "_taleCount");
            Assert.True(Until(() => Field<int>(last, "_taleCount") < left, 20));
        }

        [Fact]
        public void BubblesAreDrawnByTypeAndBonusOnesYellow()
        {
            Match();
            string[] sprites = { "CircleBubble", "RectBubble", "BoomBubble", "CloudBubble" };
            // Ids 1001 to 1008 are all eight bubbles; the sprite name is indexed by bubbleType,
            // e.g. type 2 draws BoomBubble.
            for (int id = 1001; id <= 1008; id++)
            {
                var drawn = Spawn(id);
                Assert.Equal(sprites[(int)DataCenter.GetBubbleByID(id).bubbleType], Field<SpriteRenderer>(drawn, "_borderSprite").sprite.name);
                Assert.Equal(sprites[(int)DataCenter.GetBubbleByID(id).bubbleType], Field<SpriteRenderer>(drawn, "_fillSprite").sprite.name);
                Object.Destroy(drawn.gameObject);
            }
            // Destroy takes effect at the end of the frame, so one frame must pass before
            // Bubbles.Single can see only the bonus bubble.
            Do("wait 0");

            Battle.BonusBubble(5);
            var bubble = Bubbles.Single();
            Assert.Equal(5, bubble.Hp);
            Assert.Equal(GameConstant.BONUS_BUBBLE_ID, Field<int>(bubble, "_bubbleID"));
            Assert.Equal(Color.yellow, Field<SpriteRenderer>(bubble, "_borderSprite").color);
            Assert.Equal(Color.yellow, Field<SpriteRenderer>(bubble, "_fillSprite").color);
        }

        [Fact]
        public void ATaleReachingTheLargeBubbleLowersTheConsensus()
        {
            Match();
            Perfect();
            // A tale above y 4 is close to the large bubble; the loop saves the consensus before
            // each frame, so it holds the value from just before the frame where the tale
            // vanished, for at most 120 frames.
            Assert.True(Until(() => Bubbles.Any(b => b.IsTale && b.transform.position.y > 4), 20));
            var tale = Bubbles.First(b => b.IsTale && b.transform.position.y > 4);
            int id = Field<int>(tale, "_bubbleID"), consensus;
            string screen;
            int frames = 0;
            do
            {
                consensus = Battle.Consensus;
                screen = Do("wait 0");
            } while (tale != null && ++frames < 120);

            // Kind words that land in the same frame add 10 each.
            int kind = Sounds(screen).Count(s => s == "LargeBubbleSmaller_Bubble");
            // E.g. from 50, a regular tale with one kind word landing in the same frame gives 50 -
            // 10 + 10 = 50; the bonus id takes 20 instead.
            Assert.Equal(consensus - (id == GameConstant.BONUS_BUBBLE_ID ? 20 : 10) + 10 * kind, Battle.Consensus);
            Assert.Contains("LargeBubbleBigger_Bubble", Sounds(screen));
            var explosions = Object.FindObjectsOfType<effectboom>();
            Assert.NotEmpty(explosions);
            Do("wait 0.5");
            // The explosions left by the hit are gone half a second later.
            Assert.All(explosions, explosion => Assert.True(explosion == null));
        }

        [Fact]
        public void KindWordsRaiseAndTheBonusTaleLowersTwice()
        {
            Match();
            // Neither bubble is clicked: the kind word lifts 50 to 60 within a second, and the
            // 1004 tale then takes 20, twice a regular tale's 10, giving 40.
            Spawn(1001, 1, -8);
            Spawn(1004, 1, 4);
            Do("wait 1");
            Assert.Equal(60, Battle.Consensus);
            Do("wait 2");
            Assert.Equal(40, Battle.Consensus);
        }

        [Fact]
        public void TheMeterFollowsTheConsensus()
        {
            Match();
            Do("button AddConsensus");
            // The meter's position is consensus / 101, so 60 gives about 0.594; the animator gets
            // the same 60 as an integer.
            Assert.Equal(60 / 101f, Scenes.meter.normalizedTime, 4);
            Assert.Equal(60, Scenes.consensusAnimator.integers["Consensus"]);
            Assert.Equal("Music2", VolumeManager.Instance.audioMusicSource.clip.name);
            Do("button AddConsensus");
            Assert.Equal("Music3", VolumeManager.Instance.audioMusicSource.clip.name);
        }

        [Fact]
        public void MusicBandsAndTheMetersClamps()
        {
            Match();
            // Bands: up to 20 plays Music0, 21 to 40 Music1, 41 to 60 Music2, 61 to 80 Music3,
            // above 80 Music4; each step adds the difference so Consensus lands exactly on the
            // edge.
            foreach (var (consensus, band) in new[] { (20, 0), (21, 1), (40, 1), (41, 2), (60, 2), (61, 3), (80, 3), (81, 4) })
            {
                Battle.AddConsensus(consensus - Battle.Consensus);
                Assert.Equal("Music" + band, VolumeManager.Instance.audioMusicSource.clip.name);
            }

            // Writing _consensus directly bypasses AddConsensus; the next frame must still clamp
            // the meter, 150 to 100 / 101 and -10 to 0.
            Battle._consensus = 150;
            Do("wait 0");
            Assert.Equal(100 / 101f, Scenes.meter.normalizedTime, 4);
            Battle._consensus = -10;
            Do("wait 0");
            Assert.Equal(0, Scenes.meter.normalizedTime);
        }

        [Fact]
        public void TheDefenderWinsAfterTenAndAHalfSecondsAtTheTop()
        {
            Match();
            Perfect();
            // At 100 the tale count turns green and greenWin is shown, while Defend pops tales so
            // the consensus stays at the top.
            ToTheTop();
            Assert.Equal(Color.green, Scenes.taleCount.color);
            Assert.True(Battle.greenWin.activeSelf);

            // 10.4 seconds at the top are not enough; 0.2 more, 10.6 in all, bring the end screen
            // with its title and LoseClip playing.
            Defend(10.4f);
            Assert.False(Scenes.endUI.activeSelf);
            Do("wait 0.2");
            Assert.True(Scenes.endUI.activeSelf);
            Assert.Equal("房管胜利", Scenes.videoTitle.text);
            Assert.Equal("LoseClip", Scenes.videoPlayer.clip.name);
            Assert.True(Scenes.videoPlayer.isPlaying);
            Assert.Equal(1, Time.timeScale);
            // The time scale stays 1 at the verdict and reaches 0 within the next second.
            Do("wait 1");
            Assert.Equal(0, Time.timeScale);
        }

        [Fact]
        public void TheEndTimerNeedsTheMeterToStayAtAnEnd()
        {
            // Back into 1..99 cancels the countdown: the next one starts when the meter is back at the top.
            Match();
            Perfect();
            ToTheTop();
            // One second at the top, down to 50, one second, back to 100, then 9 seconds: 11
            // seconds at the top in all but only 9 since the return, so no end yet; 1.6 more make
            // 10.6.
            Defend(1);
            Battle.AddConsensus(-50);
            Defend(1);
            Battle.AddConsensus(100);
            Defend(9);
            Assert.False(Scenes.endUI.activeSelf);
            Defend(1.6f);
            Assert.True(Scenes.endUI.activeSelf);

            // At 0 or below the attacker wins.
            Match();
            Perfect();
            // -200 pushes the consensus to 0 or below, turning the count red and showing redWin;
            // 10.6 seconds later the other title and WinClip come with a Boom_Bubble sound.
            Battle.AddConsensus(-200);
            Do("wait 0");
            Assert.Equal(Color.red, Scenes.taleCount.color);
            Assert.True(Battle.redWin.activeSelf);
            var screen = Do("wait 10.6");
            Assert.True(Scenes.endUI.activeSelf);
            Assert.Equal("水军胜利", Scenes.videoTitle.text);
            Assert.Equal("WinClip", Scenes.videoPlayer.clip.name);
            Assert.Contains("Boom_Bubble", Sounds(screen));
        }

        [Fact]
        public void ANewMatchCancelsAPendingVerdict()
        {
            Match();
            Perfect();
            ToTheTop();
            // A countdown kept from before StarGame would have ended 7.6 seconds into the new one;
            // the end screen must wait the full 10.6 seconds of the new countdown.
            Defend(3);
            Do("button StarGame");
            Perfect();
            ToTheTop();
            Defend(10.4f);
            Assert.False(Scenes.endUI.activeSelf);
            Do("wait 0.2");
            Assert.True(Scenes.endUI.activeSelf);
        }

        [Fact]
        public void PauseContinueAndRestart()
        {
            Match();
            // Pause sets the time scale to 0, so the marker must not move in a second of frames;
            // Continue restores 1 and it moves within 0.1 seconds.
            Do("button Pause");
            Assert.Equal(0, Time.timeScale);
            float x = MarkerX;
            Do("wait 1");
            Assert.Equal(x, MarkerX);

            Do("button Continue");
            Assert.Equal(1, Time.timeScale);
            Do("wait 0.1");
            Assert.True(MarkerX > x);

            Do("button AddConsensus");
            // Restart puts the raised consensus back to 50.
            Do("button Restart");
            Assert.Equal(50, Battle.Consensus);
        }

        [Fact]
        public void VolumeSlidersSetTheMixerAndAreKept()
        {
            // One named prefs file is shared by both Scene calls, so the second start reads the
            // values the first one saved.
            string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
            Scene(prefs);
            Do("slider Master 0.5");
            Do("slider Music 0.1");
            Do("slider SFX 0.01");
            var mixer = VolumeManager.Instance.mainMixer.values;
            // The mixer gets 20·log10 of each slider: 0.5 gives about -6.02, 0.1 gives -20 and
            // 0.01 gives -40, and VoiceOver follows SFX.
            Assert.Equal(20 * Math.Log10(0.5), mixer["Master"], 3);
            Assert.Equal(-20, mixer["Music"], 3);
            Assert.Equal(-40, mixer["SFX"], 3);
            Assert.Equal(-40, mixer["VoiceOver"], 3);

            Scene(prefs);
            Do("wait 0");
            Assert.Equal(0.5f, VolumeManager.Instance.masterVolumeSlider.value);
            Assert.Equal(-20, VolumeManager.Instance.mainMixer.values["Music"], 3);
        }

        [Fact]
        public void PublicCalls()
        {
            Match();
            // Six presses from 50 would make 110; the consensus stops at 100.
            for (int i = 0; i < 6; i++)
                Do("button AddConsensus");
            Assert.Equal(100, Battle.Consensus);

            Do("button PlayVideo");
            Assert.True(Scenes.videoPlayer.isPlaying);
            Do("button StopMusic");
            Assert.False(VolumeManager.Instance.audioMusicSource.isPlaying);
            // A wrong arrow plays a sound, so StopSFX has a playing source to stop.
            Do(Wrong(Prompts[0]));
            Assert.True(VolumeManager.Instance.audioSoundSource.isPlaying);
            Do("button StopSFX");
            Assert.False(VolumeManager.Instance.audioSoundSource.isPlaying);
        }

        [Fact]
        public void BubblesLoadFromDataAndAnUnknownIdThrows()
        {
            Assert.Equal(8, DataCenter.BubbleCount);
            Assert.True(DataCenter.GetBubbleByID(GameConstant.BONUS_BUBBLE_ID).isTale);
            Assert.False(DataCenter.SpawnRandomBubble(false).isTale);
            // An unknown id throws a plain Exception whose message holds the id.
            Assert.Contains("9999", Assert.Throws<Exception>(() => DataCenter.GetBubbleByID(9999)).Message);
        }
    }
}
