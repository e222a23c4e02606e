using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds each scene's objects in code as the Unity scene would hold them,
/// runs frames and takes typed commands, one a line, in place of taps.
/// </summary>
public class Program
{
    public static readonly Color[] colors = { new Color(0.2f, 0.6f, 0.9f), new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.7f, 0.4f) };
    static readonly string[] failMassages = { "So close!", "Try again", "Missed it!" };

    static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { Command(line); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("unknown command: " + line); }
        }
    }

    // Loads the first scene and runs its first frame, as the engine does before any tap.
    public static void Boot()
    {
        Scenes();
        Application.LoadLevel("Logo");
        Engine.Frame();
    }

    // The scenes in build order.
    static void Scenes()
    {
        Engine.scenes.Add(("Logo", Logo));
        Engine.scenes.Add(("Start", Menu));
        Engine.scenes.Add(("LevelSelection", Menu));
        for (int level = 1; level <= 21; level++) Engine.scenes.Add(("" + level, Level));
        Engine.scenes.Add(("Survival", Round));
    }

    public static void Command(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject ball = GameObject.Find("Ball");
        switch (word.Length == 0 ? line : word[0])
        {
            case "wait": Engine.Run(float.Parse(word[1])); break;
            case "aim": Aim(ball, word[1]); break;
            case "shoot": ball?.SendMessage("shoot"); break;
            case "restart": case "home": case "next": ball?.SendMessage("On" + char.ToUpper(word[0][0]) + word[0].Substring(1)); break;
            case "escape": Input.held.Add(KeyCode.Escape); Engine.Frame(); Input.held.Clear(); break;
            case "load": Application.LoadLevel(word[1]); break;
            case "pref": PlayerPrefs.SetInt(word[1], int.Parse(word[2])); break;
            case "prefs": if (File.Exists(PlayerPrefs.path)) foreach (string pref in File.ReadAllLines(PlayerPrefs.path)) Console.WriteLine(pref); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    // Stands in for the player's timing of a tap: runs frames until the white pin of the dial the
    // ball sits on points at the object, within half a frame's turn, for 5 s at most.
    static void Aim(GameObject ball, string name)
    {
        GameObject target = GameObject.Find(name);
        for (int frame = 0; frame <= 300; frame++)
        {
            GameObject start = ball?.GetComponent<test>()?.start ?? ball?.GetComponent<Survival>()?.start;
            if (start != null && target != null)
            {
                RotateAround hand = start.GetComponentInChildren<RotateAround>();
                Vector3 up = hand.whitepin.transform.up, to = target.transform.position - start.transform.position;
                double off = Math.Abs(Math.Atan2(up.x * to.y - up.y * to.x, up.x * to.x + up.y * to.y)) * 180.0 / Math.PI;
                if (off <= Math.Abs(hand.speedFactor * Time.deltaTime) / 2f)
                {
                    Console.WriteLine("aimed at " + name);
                    return;
                }
            }
            if (frame < 300) Engine.Frame();
        }
        Console.WriteLine("cannot aim at " + name);
    }

    // The renderer's stand-in: one line for each active object.
    static void Show()
    {
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            Vector3 position = o.transform.position;
            string line = $"{o.name} {position.x:F2} {position.y:F2} {o.transform.localScale.x:F2}";
            if (o.GetComponent<Text>() is Text text) line += " \"" + text.text + "\"";
            if (o.GetComponent<SpriteRenderer>() is SpriteRenderer sprite) line += sprite.enabled ? " sprite " + sprite.sprite?.name : " hidden";
            if (o.GetComponent<Camera>() is Camera camera) line += " background " + Rgb(camera.backgroundColor);
            if (o.GetComponent<Image>() is Image image) line += " colour " + Rgb(image.color);
            if (o.GetComponent<Outline>() is Outline outline) line += " outline " + Rgb(outline.effectColor);
            if (o.GetComponent<BoxCollider2D>() is BoxCollider2D box && !box.enabled) line += " off";
            Console.WriteLine(line);
        }
    }

    static string Rgb(Color c) => $"{c.r:F2} {c.g:F2} {c.b:F2}";

    static void Logo()
    {
        Make("Main Camera").AddComponent<Camera>();
        Make("Sound").AddComponent<AudioSource>().gameObject.AddComponent<dontDestroy>();
        GameObject google = Make("Google");
        google.tag = "Google";
        google.AddComponent<Myadmob>();
        google.AddComponent<dontDestroy>();
        GameObject logoname = Make("Logoname", 0f, 1f);
        logoname.AddComponent<Animation>();
        Make("Logo").AddComponent<logoscript>().Logoname = logoname;
    }

    static void Menu()
    {
        Make("Main Camera").AddComponent<Camera>();
        colorChooser1 chooser = Make("colorChooser1").AddComponent<colorChooser1>();
        chooser.colors = colors;
        chooser.fontMat = new Material();
        GameObject title = Make("Title", 0f, 3f);
        title.AddComponent<Text>().text = Application.loadedLevelName;
        title.AddComponent<Outline>();
        title.AddComponent<outlineChooser>();
    }

    // What the levels and Survival share: a camera, the colours and buttons, the ball and its dials
    // in two columns.
    static void Stage(int dials, float spacing, float scale)
    {
        Make("Main Camera").AddComponent<Camera>();
        colorChooser chooser = Make("colorChooser").AddComponent<colorChooser>();
        chooser.colors = colors;
        chooser.fontMat = new Material();
        chooser.AutoStart = Make("AutoStart", 0f, 0f, null, 1f, false);
        (chooser.restart = Make("Restart", -1f, -4f, null, 1f, false)).AddComponent<Image>();
        (chooser.Next = Make("Next", 1f, -4f, null, 1f, false)).AddComponent<Image>();
        GameObject ball = Make("Ball");
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<SpriteRenderer>().sprite = Art("Ball");
        Transform all = Make("all").transform;
        for (int i = 0; i < dials; i++) Dial("Clock" + (i + 1), i % 2 == 0 ? -1.5f : 1.5f, spacing * ((dials / 2 - 1) / 2f - i / 2), all, scale);
        Make("failmassage", 0f, 1f, null, 1f, false).AddComponent<Text>();
        Make("particles").AddComponent<ParticleSystem>();
    }

    // One layout for every numbered level: four dials at the corners of a rectangle.
    static void Level()
    {
        Stage(4, 5f, 1f);
        GameObject winPage = Make("WinPage", 0f, 0f, null, 0f), without = Make("CompletedWithoutStar", 0f, 0f, null, 0f);
        Texts(Make("CompleteText", 0f, 1f, winPage.transform), Make("CompletedWithoutStartext", 0f, 1f, without.transform), Make("LevelNum", -2f, 4.5f), Make("StarTimeText", 2f, 4.5f));
        Make("RetryForStar", 0f, -1f, without.transform);
        Make("Star", 1.2f, 4.5f);
        Wire(GameObject.Find("Ball").AddComponent<test>()).starTime = 10f;
    }

    // Twelve dials at scale 0, of which the round brings ten in.
    static void Round()
    {
        Stage(12, 1.5f, 0f);
        Make("WinPage", 0f, 0f, null, 0f);
        Texts(Make("ScoreNum", -2f, 4.5f), Make("Highscore", 2f, 4.5f));
        Make("Crown", 1.2f, 4.5f);
        Wire(GameObject.Find("Ball").AddComponent<Survival>()).Scale = new[] { 0.8f, 1f, 1.2f };
    }

    static void Texts(params GameObject[] objects)
    {
        foreach (GameObject o in objects) o.AddComponent<Text>();
    }

    // Points the controller's fields at what the scene holds under their names: its objects, blank
    // art and the fail messages.
    static T Wire<T>(T controller) where T : MonoBehaviour
    {
        foreach (FieldInfo field in typeof(T).GetFields())
            if (field.FieldType == typeof(GameObject)) field.SetValue(controller, Engine.objects.FirstOrDefault(o => o.name == field.Name));
            else if (field.FieldType == typeof(Sprite)) field.SetValue(controller, Art(field.Name));
            else if (field.FieldType == typeof(string[])) field.SetValue(controller, failMassages);
        return controller;
    }

    // A dial: its hand, tagged GotHit, turns and carries the white pin, hidden until the ball
    // sits on the dial.
    static void Dial(string name, float x, float y, Transform all, float scale)
    {
        GameObject dial = Make(name, x, y, all, scale);
        dial.tag = "Clocks";
        dial.AddComponent<SpriteRenderer>().sprite = Art("Bgwhite");
        GameObject hand = Make("hand", 0f, 0f, dial.transform);
        hand.tag = "GotHit";
        hand.AddComponent<BoxCollider2D>();
        hand.AddComponent<SpriteRenderer>().sprite = Art("hand");
        GameObject whitepin = Make("whitepin", 0f, 0.4f, hand.transform);
        whitepin.AddComponent<SpriteRenderer>().sprite = Art("whitepin");
        whitepin.GetComponent<SpriteRenderer>().enabled = false;
        hand.AddComponent<RotateAround>().whitepin = whitepin;
    }

    static GameObject Make(string name, float x = 0f, float y = 0f, Transform parent = null, float scale = 1f, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y);
        o.transform.localScale = Vector3.one * scale;
        o.SetActive(active);
        return o;
    }

    // Missing art: a blank placeholder named after its field.
    static Sprite Art(string name) => new Sprite { name = name };
}
