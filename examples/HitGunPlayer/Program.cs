// The start program: does the host's part. It loads the scene stand-in, runs frames, routes typed
// input to the UI (only to what is on screen, as the EventSystem would) and to the screen tap, and
// prints what the screen shows. Log lines print as they come.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.LorraRel.HitGun;
using SceneStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HitGunPlayer
{
    public class Session
    {
        public readonly GameScene scene;

        /// <summary>Loads the scene and lets it run until the main screen is up.</summary>
        public Session(string dataPath = null)
        {
            if (dataPath != null) Application.persistentDataPath = dataPath;
            scene = GameScene.Load();
            Engine.Wait(1.5f);
        }

        /// <summary>Runs one command; input commands are followed by one frame.</summary>
        public string Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string arg = words.Length > 1 ? words[1] : "";
            bool done = true;
            switch (words[0])
            {
                case "screen": return Screen();
                case "wait": Engine.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return "";
                case "tap": Engine.Tap(); break;
                case "play": done = Click(scene.play); break;
                case "replay": done = Click(scene.replay); break;
                case "shop": done = Click(scene.shopOpen); break;
                case "shop-close": done = Click(scene.shopClose); break;
                case "hitlist": done = Click(scene.hitlistOpen); break;
                case "hitlist-close": done = Click(scene.hitlistClose); break;
                case "claim": done = Click(scene.claim); break;
                case "take": done = Click(scene.take); break;
                case "random": done = Click(scene.random); break;
                case "music": done = Click(scene.music); break;
                case "sfx": done = Click(scene.sfx); break;
                case "gun":
                    var item = GunShopManager.Instance.gunShopItems.Find(x => x.thisGun.gunPrefab.gunName == arg.ToUpperInvariant());
                    done = item != null && Click(item.gameObject);
                    break;
                case "drag": done = Drag(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                default: return "unknown command: " + words[0] + "\n";
            }
            Engine.Step();
            return done ? "" : words[0] + ": not on screen\n";
        }

        /// <summary>On screen: active, and under no Animator whose "visible" is off.</summary>
        static bool OnScreen(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
                if (Hidden(t)) return false;
            return true;
        }

        static bool Hidden(Transform t) =>
            t.GetComponent<Animator>() is Animator a && a.clips.Exists(c => c.parameter == "visible") && !a.GetBool("visible");

        static bool Click(GameObject go)
        {
            if (!OnScreen(go)) return false;
            var e = new PointerEventData { position = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f) };
            foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
            foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
            foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
            return true;
        }

        /// <summary>A finger moving DX pixels over six frames.</summary>
        bool Drag(float dx)
        {
            if (!OnScreen(scene.shopScroll.gameObject)) return false;
            var e = new PointerEventData { position = new Vector2(UnityEngine.Screen.width / 2f, 0f) };
            scene.shopScroll.OnBeginDrag(e);
            for (int i = 0; i < 6; i++)
            {
                Engine.Step();
                e.position = new Vector2(e.position.x + dx / 6f, 0f);
                scene.shopScroll.OnDrag(e);
            }
            Engine.Step();
            scene.shopScroll.OnEndDrag(e);
            return true;
        }

        string Screen()
        {
            var sb = new StringBuilder($"--- t={Time.time:F2}s\n");
            foreach (var child in Enumerable.Range(0, scene.canvas.childCount).Select(scene.canvas.GetChild))
            {
                if (!child.gameObject.activeSelf || Hidden(child)) continue;
                if (child.GetComponent<PerfectShotDisplay>() != null && !child.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("perfect_shot_display")) continue;
                var texts = child.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy && t.text != "" && t.GetComponentInParent<ShopScroll>() == null && t.GetComponentInParent<HitlistItem>() == null).Select(t => t.text).ToList();
                texts.AddRange(child.GetComponentsInChildren<Image>().Where(i => i.fillAmount < 1f && i.gameObject.activeInHierarchy).Select(i => $"bar {i.fillAmount:F2}"));
                if (child.GetComponent<HitlistDisplay>() is HitlistDisplay hitlist)
                    texts.AddRange(hitlist.listItems.Select(i => i.bossName + (i.wasExecuted ? " [X]" : " [ ]")).Append(hitlist.buttonClaim.gameObject.activeSelf ? "(claim)" : ""));
                if (child.GetComponent<ScreenGunShop>() != null)
                {
                    texts.Add($"page {scene.shopScroll.selectedIndex + 1}" + (!scene.random.activeInHierarchy ? "" : scene.random.transform.GetChild(0).gameObject.activeSelf ? " (random: disabled)" : " (random)"));
                    texts.AddRange(GunShopManager.Instance.gunShopItems.Select(i => i.thisGun.gunPrefab.gunName + (i.unloked ? "" : " (locked)") + (i.GetComponent<Toggle>().isOn ? " (selected)" : "")));
                }
                if (texts.Count > 0 || child.GetComponent<ScreenBase>() != null) sb.Append(child.name).Append(": ").AppendLine(string.Join(" | ", texts.Where(t => t != "")));
            }
            var game = GameManager.Instance;
            var player = game.player;
            if (player != null && player.gameObject.activeInHierarchy && player.gun != null)
            {
                sb.Append($"Player: {(player.isAlive ? "alive" : "dead")}, gun {player.gun.gunName}, aim {player.transform.eulerAngles.y:F1}°");
                GunHolder target = game.boss != null && game.boss.isAlive ? game.boss : game.enemy != null && game.enemy.isAlive ? game.enemy : null;
                if (target != null)
                {
                    Vector3 d = target.transform.position - player.transform.position;
                    float bearing = (MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg + 360f) % 360f;
                    sb.Append($", target {target.name.Replace("(Clone)", "")} at bearing {bearing:F1}°, {d.magnitude:F1} m");
                }
                sb.AppendLine();
            }
            if (GUI.labels.Count > 0) sb.AppendLine("FPS: " + string.Join(" ", GUI.labels));
            return sb.ToString();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int data = Array.IndexOf(args, "--data");
            var session = new Session(data >= 0 && data + 1 < args.Length ? args[data + 1] : null);
            Console.WriteLine("HitGun started. Commands: tap, play, replay, shop, shop-close, hitlist, hitlist-close, claim, take, random, gun NAME, drag DX, music, sfx, wait SECONDS, screen, quit");
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.Write(session.Run(line));
        }
    }
}
