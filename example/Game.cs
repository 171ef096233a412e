// Does the Unity player's part: starts at the menu, runs frames of 1/60 s, hands the typed keys,
// clicks, buttons and sliders to the game and prints the screen. No game rule lives here.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Character;
using Core;
using Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Game
    {
        public static void Main()
        {
            Start();
            Console.WriteLine(Screen());
            string line;
            // The loop also ends when input runs out, since ReadLine then returns null.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                Console.WriteLine(Do(line));
        }

        /// <summary>Opens the menu, as a new start of the program does.</summary>
        public static void Start()
        {
            Time.timeScale = 1;
            Engine.QuitRequested = false;
            Engine.SceneBuilder = Scenes.Build;
            Engine.LoadScene("Menu");
        }

        /// <summary>Runs one typed command and returns the screen after it.</summary>
        public static string Do(string command)
        {
            // Repeated spaces yield no empty words; a blank line leaves no first word and so falls
            // to the default case.
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Empty when the command has only one word.
            string name = words.Length > 1 ? words[1] : "";
            // Stays null for commands that raise no UI event, so the frame below then runs without
            // one.
            Action uiEvent = null;
            switch (words.FirstOrDefault())
            {
                // A name that does not parse as a KeyCode falls to the default case.
                case "key" when Enum.TryParse(name, out KeyCode key):
                    Engine.PressKey(key);
                    break;
                case "click" when words.Length == 3:
                    // Button 0 is the left button, pressed at the typed x and y.
                    Engine.PressMouseButton(0, new Vector3(Number(words[1]), Number(words[2])));
                    break;
                case "rightclick":
                    // Button 1 is the right button; it keeps the current mouse position.
                    Engine.PressMouseButton(1, Input.mousePosition);
                    break;
                case "button":
                    // With several buttons of one name, the first one found is used.
                    var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
                    if (button == null)
                        return "no button " + name;
                    // A button that is not interactable still costs a frame, but its click is not
                    // raised.
                    if (button.interactable)
                        uiEvent = button.onClick.Invoke;
                    break;
                case "slider" when words.Length == 3:
                    var slider = Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.gameObject.name == name);
                    if (slider == null)
                        return "no slider " + name;
                    // Setting the value raises the slider's onValueChanged when the value changes,
                    // which reaches the wired handler.
                    uiEvent = () => slider.value = Number(words[2]);
                    break;
                case "wait" when words.Length == 2:
                    // Runs one frame fewer than the rounded count, because the frame below makes
                    // up the last one. At 1/60 s, "wait 1" gives 59 frames here plus 1 below. Zero
                    // or a negative time still runs that one frame.
                    for (int i = (int)Math.Round(Number(name) / Engine.FrameTime); i > 1; i--)
                        Engine.Frame();
                    break;
                default:
                    return "unknown command: " + command;
            }
            // Every accepted command advances at least one frame before the screen is read.
            Engine.Frame(uiEvent);
            return Screen();
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any locale; text that is not a number
        /// throws.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>Reads a serialized field that no script hands out.</summary>
        public static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        /// <summary>
        /// Up to two decimals, with trailing zeros dropped: 2f gives "2", 1.5f gives "1.5", 0.456f
        /// gives "0.46".
        /// </summary>
        static string Format(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        /// <summary>
        /// Only exact red or exact green get a tag; any other colour adds nothing.
        /// </summary>
        static string Shown(TMP_Text text) =>
            text.text + (text.color.Equals(Color.red) ? " red" : text.color.Equals(Color.green) ? " green" : "");

        static string Item(UI.ItemBox box)
        {
            var button = (Button)Field(box, "_btn");
            return $"{button.gameObject.name} {((TMP_Text)Field(box, "_count")).text} {(button.interactable ? "on" : "off")} mask {((Image)Field(box, "_mask")).fillAmount:0.00}";
        }

        public static string Screen()
        {
            var s = new StringBuilder();
            s.AppendLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} | time scale {Format(Time.timeScale)}");
            var battle = BattleManager.INSTANCE;
            var character = CharacterManager.INSTANCE;
            // The menu has no BattleManager, so there only the scene line is printed.
            if (battle == null)
                return s.ToString();
            var volume = VolumeManager.Instance;
            // Prints "-" while the animator has never been given a Consensus integer.
            s.AppendLine($"consensus {battle.Consensus} | meter {Scenes.meter.normalizedTime:0.000} | animator Consensus "
                + (Scenes.consensusAnimator.integers.TryGetValue("Consensus", out int c) ? c.ToString() : "-"));
            s.AppendLine($"tale {Shown(Scenes.taleCount)} | kind {Shown(Scenes.goodWordCount)}");
            s.AppendLine($"round {battle.Round} | combo {character.combo} | mode {character.gameModel}");
            s.AppendLine("prompts [" + string.Join(" ", character.characterUIQueue.Select(p => p.GetComponent<BaseCharacter>().direction))
                + "] | marker " + (character.pointGo != null ? "x " + Format(character.pointGo.transform.position.x) : "none"));
            s.AppendLine("flying [" + string.Join(" ", character.characterQueue.Select(p => $"{p.GetComponent<BaseCharacter>().direction}@{Format(p.transform.position.x)}")) + "]");
            foreach (var bubble in Object.FindObjectsOfType<BubbleInstance>())
                s.AppendLine($"bubble {Field(bubble, "_bubbleID")} \"{((TMP_Text)Field(bubble, "_text")).text}\" {(bubble.IsTale ? "tale" : "kind")} hp {bubble.Hp} "
                    + $"at {Format(bubble.transform.position.x)} {Format(bubble.transform.position.y)}");
            s.AppendLine("items " + string.Join(" | ", Scenes.itemBoxes.Select(Item)));
            var shown = new[] { battle.lesson, character.Xinshou, battle.Jinyan, battle.greenWin, battle.redWin, Scenes.endUI, character.shandian, character.huo };
            // Every object in the list must be assigned, or the activeSelf check throws.
            s.AppendLine("shown [" + string.Join(" ", shown.Where(go => go.activeSelf).Select(go => go.name)) + "]");
            var video = Scenes.videoPlayer;
            s.AppendLine($"video \"{Scenes.videoTitle.text}\" clip {video.clip?.name ?? "-"} {(video.isPlaying ? "playing" : "stopped")}");
            s.AppendLine($"music {volume.audioMusicSource.clip?.name ?? "-"} {(volume.audioMusicSource.isPlaying ? "playing" : "stopped")}");
            s.AppendLine("sound [" + string.Join(" ", volume.audioSoundSource.played) + "]");
            // Cleared after it is printed, so each screen lists only the sounds played since the
            // one before.
            volume.audioSoundSource.played.Clear();
            s.Append("mixer " + string.Join(" ", volume.mainMixer.values.Select(p => $"{p.Key} {Format(p.Value)}")));
            return s.ToString();
        }
    }
}
