// Does the Unity editor's part: builds the two scenes and the prefabs in code, with the objects,
// field values and button wiring that the scripts expect. No game rule lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Character;
using Core;
using Manager;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
    public static class Scenes
    {
        // What the screen shows that no script hands out.
        public static Animator meter, consensusAnimator;
        public static TMP_Text taleCount, goodWordCount, videoTitle;
        public static GameObject endUI;
        public static VideoPlayer videoPlayer;
        public static ItemBox[] itemBoxes;

        /// <summary>
        /// Any name other than these two builds an empty scene.
        /// </summary>
        public static void Build(string name)
        {
            if (name == "Menu")
                Menu();
            else if (name == "GameScene01")
                GameScene01();
        }

        static void Menu()
        {
            Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
            Add<Manager.SceneManager>("SceneManager");
            // The button indices used below follow the order of this array.
            var buttons = new[] { "Start", "Options", "Developers", "Exit" }.Select(n => Add<Button>(n)).ToArray();
            var ui = Add<UIStart>("UIStart");
            buttons[0].onClick.AddListener(ui.OnClickStartGameBtn);
            buttons[1].onClick.AddListener(ui.OnClickOptionsBtn);
            buttons[2].onClick.AddListener(ui.OnClickListOfDevelopersBtn);
            buttons[3].onClick.AddListener(ui.OnClickExitBtn);
        }

        static void GameScene01()
        {
            // The MainCamera tag is what lets Camera.main find this camera.
            Add<Camera>("Main Camera").gameObject.tag = "MainCamera";

            // Prefabs. Effects remove themselves through their clip's end event.
            var explosion = Effect("Explosion");
            // Registered under the same path string the scripts load it from.
            Engine.Prefab(Effect("FireWork"), GameConstant.FIREWORK_PREFAB);
            var bubble = Make("Bubble");
            bubble.tag = "Bubble";
            bubble.AddComponent<Rigidbody2D>();
            bubble.AddComponent<Animator>();
            bubble.AddComponent<BoxCollider2D>();
            Wire(bubble.AddComponent<BubbleInstance>(),
                ("_fillSprite", Add<SpriteRenderer>("Fill", bubble.transform)),
                ("_borderSprite", Add<SpriteRenderer>("Border", bubble.transform)),
                ("_text", Add<TMP_Text>("Text", bubble.transform)),
                ("baozha", explosion));
            // The path matches the one People passes to LoadResource.
            Engine.Prefab(bubble, GameConstant.BUBBLE_PREFAB);
            var luckyMoney = Make("LuckyMoney");
            luckyMoney.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            // 30f is boxed as a float. Reflection needs the exact field type, so a plain 30 would
            // fail to set.
            Wire(luckyMoney.AddComponent<LuckyMoney>(), ("_rb", luckyMoney.AddComponent<Rigidbody2D>()), ("maxDistance", 30f));
            Engine.Prefab(luckyMoney, GameConstant.LUCKYMONEY_PREFAB);
            var marker = Make("Marker");
            marker.AddComponent<Rigidbody2D>();
            // Registered without a path; the scripts reach it only through character.point.
            Engine.Prefab(marker);

            // Volume: the sliders are wired to the manager's Update*Volume methods.
            var volume = Add<VolumeManager>("VolumeManager");
            volume.mainMixer = new AudioMixer();
            // Each slider starts at 1 before its listener is added, so building it makes no volume
            // call.
            volume.masterVolumeSlider = Slider("Master", volume.UpdateMasterVolume);
            volume.musicVolumeSlider = Slider("Music", volume.UpdateMusicVolume);
            volume.soundEffectsVolumeSlider = Slider("SFX", volume.UpdateSoundEffectsVolume);
            volume.audioMusicSource = Add<AudioSource>("MusicSource");
            volume.audioSoundSource = Add<AudioSource>("SoundSource");
            // Five music clips, named Music0 to Music4.
            volume.Clips = Enumerable.Range(0, 5).Select(i => new AudioClip { name = "Music" + i }).ToArray();
            volume.comboClip = new AudioClip { name = "Combo" };
            volume.keyCodeClip = new AudioClip { name = "KeyCode" };
            volume.goodClip = new AudioClip { name = "Good" };
            volume.perfectClip = new AudioClip { name = "Perfect" };
            volume.missingClip = new AudioClip { name = "Missing" };

            // The crowd in a row under the large bubble; the last spawn point is shared by kind words.
            var peoples = new List<People>();
            for (int i = 0; i < 5; i++)
            {
                // People stand at x = -8, -4, 0, 4 and 8, and each spawn point is 1 above its
                // person.
                var people = Add<People>("People" + i, null, -8 + 4 * i, 0);
                peoples.Add(Wire(people, ("_spawnPos", Make("SpawnPos", people.transform, -8 + 4 * i, 1).transform)));
            }
            var largeBubble = Make("LargeBubble", null, 0, 6);
            largeBubble.tag = "LargeBubble";
            // Centred at (0, 6), the box spans x -10 to 10 and y 5 to 7, over the whole row.
            largeBubble.AddComponent<BoxCollider2D>().size = new Vector2(20, 2);

            // Left inactive, so its children stay hidden until the game shows them.
            endUI = Make("EndUI", active: false);
            var video = Add<VideoPlayerOnUI>("Video", endUI.transform);
            video.rawImage = video.gameObject.AddComponent<RawImage>();
            // Also kept in the static field, so Screen can read the player.
            video.videoPlayer = videoPlayer = video.gameObject.AddComponent<VideoPlayer>();
            videoTitle = Add<TMP_Text>("Title", endUI.transform);
            Wire(video, ("_title", videoTitle), ("_winClip", new VideoClip { name = "WinClip" }), ("_loseClip", new VideoClip { name = "LoseClip" }));

            meter = Add<Animator>("Meter");
            consensusAnimator = Add<Animator>("ConsensusAnimator");
            taleCount = Add<TMP_Text>("TaleCount");
            goodWordCount = Add<TMP_Text>("GoodWordCount");
            // Both counters start at "0", the same as the game's starting counts.
            taleCount.text = goodWordCount.text = "0";
            var battle = Add<BattleManager>("BattleManager");
            // Field names must match BattleManager's serialized fields, and each value's type must
            // match its field.
            Wire(battle,
                ("_peoples", peoples),
                ("_animator", meter),
                ("_largeBubble", largeBubble),
                ("_endUI", endUI),
                ("_goodWordSpawnPos", Make("GoodWordSpawnPos", null, -10, 1).transform),
                ("_goodWordCountText", goodWordCount),
                ("_taleCountText", taleCount),
                ("_itemA", Add<Animator>("ItemAnimator")),
                ("_animatorT", consensusAnimator),
                ("_animatorF", Add<Animator>("FinishAnimator")),
                ("_luckyMoneySpawnPoint", Make("LuckyMoneySpawnPoint", null, 10, 1).transform),
                ("_numbers", new List<TMP_Text> { taleCount, goodWordCount }));
            battle.Jinyan = Make("Jinyan", active: false);
            battle.lesson = Make("Lesson", active: false);
            battle.greenWin = Make("GreenWin", active: false);
            battle.redWin = Make("RedWin", active: false);

            // Flying prompts start at the manager and cross the Joy zones; the marker starts at
            // pointShoot and crosses the Good, Perfect and exit zones.
            var character = Add<CharacterManager>("CharacterManager", null, 0, -14);
            character.characterArrays = Arrows("Fly", true);
            character.characterUIArrays = Arrows("Arrow", false);
            // Zone widths nest along x: Perfect covers 12 to 15 inside Good's 9 to 18, and Missing
            // covers 18 to 20.
            character.perfectQTE = Zone("PerfectQTE", null, 13.5f, -14, 3).gameObject;
            character.goodQTE = Zone("GoodQTE", null, 13.5f, -14, 9).gameObject;
            character.missingQTE = Zone("MissingQTE", null, 19, -14, 2).gameObject;
            character.QTESprite = Make("QTESprite");
            character.characterViewRoot = Make("CharacterView").transform;
            character.flyCharacterViewRoot = Make("FlyCharacterView").transform;
            character.point = marker;
            character.pointShoot = Make("PointShoot", null, 0, -10).transform;
            character.timeQTE = Make("TimeQTE", null, 0, -10);
            // Along x, TimeGoodQTE covers 12 to 18, TimePerfectQTE covers 14 to 16, and
            // TimeExitQTE covers 20 to 22.
            character.timeGoodQTE = Zone("TimeGoodQTE", character.timeQTE.transform, 15, -10, 6);
            character.timePerfectQTE = Zone("TimePerfectQTE", character.timeQTE.transform, 15, -10, 2);
            character.timeExitQTE = Zone("TimeExitQTE", character.timeQTE.transform, 21, -10, 2);
            character.shandian = Make("Lightning", active: false);
            character.comboo = Make("Combo", active: false);
            character.combootext = Add<Text>("ComboText", character.comboo.transform);
            character.missing = Add<Animator>("Missing").gameObject;
            character.qqgf = Add<Animator>("Qqgf").gameObject;
            character.yyzd = Add<Animator>("Yyzd").gameObject;
            character.ylff = Add<Animator>("Ylff").gameObject;
            character.good = Add<Animator>("Good").gameObject;
            character.perfect = Add<Animator>("Perfect").gameObject;
            character.ziti = Add<Animator>("Ziti").gameObject;
            character.huo = Make("Fire", active: false);
            character.pointSpeed = 6;
            character.Chongkai = true;
            // Unlike the other shown objects, this one starts active.
            character.Xinshou = Make("Xinshou");
            character.greenWin = battle.greenWin;
            character.redWin = battle.redWin;

            // Item boxes: each button uses its item, and the box adds its cooldown.
            var items = new (string, Action)[] { ("RedEnvelope", battle.LiuDeHua), ("Rocket", battle.UseRocketItem), ("Mute", battle.UseFreezeItem) };
            itemBoxes = new ItemBox[3];
            for (int i = 0; i < 3; i++)
            {
                var box = Make("ItemBox" + i);
                var count = Add<TMP_Text>("Count", box.transform);
                count.text = "0";
                itemBoxes[i] = Wire(box.AddComponent<ItemBox>(),
                    ("index", i),
                    ("_btn", Button(items[i].Item1, items[i].Item2, box.transform)),
                    ("_count", count),
                    ("_mask", Add<Image>("Mask", box.transform)));
            }

            var menu = Add<MenuHandler>("MenuHandler");
            Button("StarGame", menu.StarGame);
            Button("QuitGame", menu.QuitGame);
            Button("Lesson", battle.PreStartGame);
            Button("Pause", battle.PauseGame);
            Button("Continue", battle.ContinueGame);
            Button("Restart", battle.ReStartGame);
            Button("AddConsensus", () => battle.AddConsensus());
            Button("PlayVideo", video.PlayVideo);
            Button("StopMusic", volume.StopMusic);
            Button("StopSFX", volume.StopSFX);
            Add<Manager.SceneManager>("SceneManager");
            // Last, so that its Awake raises GameStart after CharacterManager has subscribed.
            Add<UIStart>("UIStart");
        }

        /// <summary>
        /// The parent is set before the position, so x and y are world coordinates. An inactive
        /// object runs no Awake for later components until it is activated.
        /// </summary>
        static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.position = new Vector3(x, y);
            go.SetActive(active);
            return go;
        }

        static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new() =>
            Make(name, parent, x, y).AddComponent<T>();

        // Sets serialized fields by name, as the editor does.
        static T Wire<T>(T target, params (string field, object value)[] fields)
        {
            // Looks only at fields declared on T; an unknown name gives a null field and throws
            // here.
            foreach (var (field, value) in fields)
                typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
            return target;
        }

        static Button Button(string name, Action onClick, Transform parent = null)
        {
            var button = Add<Button>(name, parent);
            button.onClick.AddListener(onClick);
            return button;
        }

        /// <summary>
        /// The value is set before the listener is added, so this first value raises no handler.
        /// </summary>
        static Slider Slider(string name, Action<float> onValueChanged)
        {
            var slider = Add<Slider>(name);
            slider.value = 1;
            slider.onValueChanged.AddListener(onValueChanged);
            return slider;
        }

        /// <summary>
        /// x and y give the zone's centre; it is one unit tall and width wide.
        /// </summary>
        static BoxCollider2D Zone(string name, Transform parent, float x, float y, float width)
        {
            var zone = Add<BoxCollider2D>(name, parent, x, y);
            zone.size = new Vector2(width, 1);
            return zone;
        }

        static GameObject Effect(string name)
        {
            var effect = Make(name);
            effect.AddComponent<effectboom>();
            var animator = effect.AddComponent<Animator>();
            animator.endEvent = "destory";
            // The end event fires after 0.5 s of clip time.
            animator.clipLength = 0.5f;
            return Engine.Prefab(effect);
        }

        /// <summary>
        /// One prefab per EDirection in enum order; only flying ones get a Rigidbody2D.
        /// </summary>
        static GameObject[] Arrows(string name, bool flying) => Enum.GetValues<EDirection>().Select(direction =>
        {
            var arrow = Make(name + direction);
            if (flying)
                arrow.AddComponent<Rigidbody2D>();
            arrow.AddComponent<Animator>();
            arrow.AddComponent<ArrowCharacter>().direction = direction;
            return Engine.Prefab(arrow);
        }).ToArray();
    }
}
