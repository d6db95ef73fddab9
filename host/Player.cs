// Stand-in for the Unity player's screen and touch input: typed commands tap objects of the scene,
// advance the simulated clock and print what the screen shows. Used by the start and the tests.
// It is not Unity; see README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WaterPump;

public static class Player
{
    public static Transform Canvas;

    // Panels whose background fills the screen below the top bar (SecondPagePanel): what lies
    // below them is not seen, but for the top bar.
    private static readonly string[] FullScreen = { "MainUIPanel", "FixedLevelPanel", "DailyChallengePanel", "BattleUIPanel" };

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "":
                return "";
            case "show":
                return Show();
            case "click":
                return Click(rest);
            case "pump":
                string[] cell = rest.Split(' ');
                Pump pump = Singleton<WPProxy>.Instance.CheckIfPumpDataExist(int.Parse(cell[0]), int.Parse(cell[1]));
                return pump == null ? "no pump at " + rest : Tap(pump.transform);
            case "type":
                int space = rest.LastIndexOf(' ');
                Transform field = Canvas.Find(rest.Substring(0, space));
                if (field == null || field.GetComponent<InputField>() == null)
                {
                    return "no input field " + rest.Substring(0, space);
                }
                field.GetComponent<InputField>().text = rest.Substring(space + 1);
                return "";
            case "wait":
                World.Advance(float.Parse(rest, CultureInfo.InvariantCulture));
                return "";
            case "quit":
                World.Quit();
                return "";
            default:
                return "commands: show, click PATH, pump ROW COL, type PATH TEXT, wait SECONDS, quit";
        }
    }

    /// <summary>A tap on the object at the path under the canvas.</summary>
    public static string Click(string path)
    {
        Transform target = Canvas.Find(path);
        return target == null ? "no object " + path : Tap(target);
    }

    private static string Tap(Transform target)
    {
        if (!target.gameObject.activeInHierarchy)
        {
            return target.name + " is not on the screen";
        }
        if (IsCovered(target))
        {
            return target.name + " is covered";
        }
        return World.Click(target.gameObject) ? "" : "nothing happens";
    }

    /// <summary>
    /// An object named "mask" covers, as a full image does, what comes before it among its
    /// siblings and below them; one that is a panel's own child also covers the panels under it.
    /// </summary>
    private static bool IsCovered(Transform target)
    {
        for (Transform t = target; t.parent != null; t = t.parent)
        {
            bool after = false;
            for (int i = 0; i < t.parent.childCount; i++)
            {
                Transform sibling = t.parent.GetChild(i);
                Transform mask = t.parent == Canvas ? sibling.Find("mask") : sibling;
                if (after && mask != null && mask.name == "mask" && mask.gameObject.activeInHierarchy)
                {
                    return true;
                }
                after |= sibling == t;
            }
        }
        return false;
    }

    /// <summary>
    /// The panels on the screen, top first, down to the first that fills it, with their texts,
    /// buttons and images.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        MyGameManager game = Singleton<MyGameManager>.Instance;
        screen.AppendLine("coins " + game.PlayerCoins + ", max level " + game.m_currMaxFixedLevel + ", login day " + game._loginDays);
        bool covered = false;
        for (int i = Canvas.childCount - 1; i >= 0; i--)
        {
            Transform panel = Canvas.GetChild(i);
            if (panel.gameObject.activeSelf && panel.GetComponent<AudioSource>() == null && (!covered || panel.name == "SecondPagePanel"))
            {
                screen.AppendLine("== " + panel.name + " ==");
                Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
                Describe(panel, "", groups);
                foreach (KeyValuePair<string, List<string>> group in groups)
                {
                    screen.AppendLine("  " + (group.Key == "" ? "" : group.Key + ": ") + string.Join("  ", group.Value));
                }
                if (panel.name == "WaterPumpGamePanel")
                {
                    screen.Append(Board());
                }
                covered |= Array.IndexOf(FullScreen, panel.name) >= 0;
            }
        }
        AudioSource music = Singleton<MyAudioManager>.Instance.GetComponent<AudioSource>();
        screen.AppendLine("music " + (music.isPlaying ? "playing" : "stopped") + (music.mute ? " (muted)" : "") + ", sounds " + (Singleton<MyAudioManager>.Instance.GetVolumMute() ? "muted" : "on"));
        return screen.ToString();
    }

    /// <summary>
    /// Collects what each visible object shows, grouped by the panel's child it sits in (by the
    /// item, inside a list's Content); a tappable object is shown in brackets.
    /// </summary>
    private static void Describe(Transform node, string path, Dictionary<string, List<string>> groups)
    {
        for (int i = 0; i < node.childCount; i++)
        {
            Transform child = node.GetChild(i);
            if (!child.gameObject.activeSelf || child.name == "PumpPanel")
            {
                continue;
            }
            string childPath = path == "" ? child.name : path + "/" + child.name;
            int cut = childPath.Contains("Content/") ? childPath.IndexOf('/', childPath.IndexOf("Content/") + 8) : childPath.IndexOf('/');
            string group = cut < 0 ? "" : childPath.Substring(0, cut);
            string label = cut < 0 ? childPath : childPath.Substring(cut + 1);
            string shown = Shown(child, label);
            if (shown != null)
            {
                if (!groups.ContainsKey(group))
                {
                    groups[group] = new List<string>();
                }
                groups[group].Add(shown);
            }
            Describe(child, childPath, groups);
        }
    }

    private static string Shown(Transform t, string label)
    {
        IPointerClickHandler handler = t.GetComponent<IPointerClickHandler>();
        if (handler != null && (!(handler is Behaviour) || ((Behaviour)handler).enabled))
        {
            return "[" + label + "]";
        }
        if (t.GetComponent<Button>() != null)
        {
            return "[" + label + " (off)]";
        }
        if (t.GetComponent<Text>() != null)
        {
            return label + " \"" + t.GetComponent<Text>().text + "\"";
        }
        if (t.GetComponent<InputField>() != null)
        {
            return label + " <" + t.GetComponent<InputField>().text + ">";
        }
        if (t.GetComponent<Toggle>() != null)
        {
            return label + (t.GetComponent<Toggle>().isOn ? " (on)" : " (off)");
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.enabled && t.childCount == 0)
        {
            return label + (image.fillAmount < 1 ? " " + Math.Round(image.fillAmount * 100) + "%" : "");
        }
        return null;
    }

    /// <summary>The game board: each pump by its open sides, "." where there is none.</summary>
    private static string Board()
    {
        StringBuilder board = new StringBuilder("  board (pump ROW COL):\n       0  1  2  3  4  5\n");
        Pump[][] pumps = Singleton<WPProxy>.Instance.GetPumpData();
        for (int row = 0; row < pumps.Length; row++)
        {
            board.Append("    " + row + " ");
            for (int column = 0; column < pumps[row].Length; column++)
            {
                board.Append(" " + Piece(pumps[row][column]).PadRight(2));
            }
            board.AppendLine();
        }
        board.AppendLine("  F faucet and O outlet with the way they face, X crossing, / and \\ double curves, * blown up");
        return board.ToString();
    }

    private static string Piece(Pump pump)
    {
        if (pump == null)
        {
            return ".";
        }
        if (!pump.transform.GetChild(0).GetComponent<Image>().enabled)
        {
            return "*";
        }
        string faces = "↑←↓→";
        switch (pump.m_type)
        {
            case PumpType.StartPump:
                return "F" + faces[pump.m_currRotateState % 4];
            case PumpType.EndPump:
                return "O" + faces[pump.m_currRotateState % 4];
            case PumpType.DoubleLine:
                return "X";
            case PumpType.DoubleCurve:
                return pump.m_currRotateState == 0 ? "/" : "\\";
        }
        switch (pump.m_dirType.Count == 0 ? PumpDirType.None : pump.m_dirType[0])
        {
            case PumpDirType.TopAndBottom:
                return "│";
            case PumpDirType.LeftAndRight:
                return "─";
            case PumpDirType.TopAndRight:
                return "└";
            case PumpDirType.BottomAndRight:
                return "┌";
            case PumpDirType.LeftAndBottom:
                return "┐";
            case PumpDirType.TopAndLeft:
                return "┘";
        }
        return "?";
    }
}
