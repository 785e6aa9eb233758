// The host's part that a Unity scene and PlayerInput would do: builds the scene and wires it to
// playConnect4, turns typed lines into input actions and button clicks, runs frames and prints the
// screen. The engine under it is the stand-in in stubs/.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class Host
{
    const float frameTime = 0.02f;
    // 3.5 seconds: long enough for a dropped piece to land, and for New Game's old pieces to be
    // destroyed and its bar to be back.
    const int framesPerLine = 175;

    public readonly playConnect4 play;
    public bool quit;

    /// <summary>
    /// Columns 1 to 7 stand at x -3 to 3, one unit apart; the board's bottom row rests on the bar's
    /// top at y 0, and the spawn points are above its top row.
    /// </summary>
    public Host()
    {
        Engine.scene.Clear();
        Application.quitting += () => quit = true;
        play = new GameObject().AddComponent<playConnect4>();
        play.loc1 = Place(new GameObject(), -3, 7, 1);
        play.loc2 = Place(new GameObject(), -2, 7, 1);
        play.loc3 = Place(new GameObject(), -1, 7, 1);
        play.loc4 = Place(new GameObject(), 0, 7, 1);
        play.loc5 = Place(new GameObject(), 1, 7, 1);
        play.loc6 = Place(new GameObject(), 2, 7, 1);
        play.loc7 = Place(new GameObject(), 3, 7, 1);
        play.bar = Body(Place(new GameObject("bar"), 0, -0.5f, 7), false);
        // The floor that the dropped bar lands on.
        Body(Place(new GameObject(), 0, -2.5f, 7), false);
        play.basePiece = Body(new GameObject("piece", asset: true), true);
        play.basePiece.AddComponent<Renderer>();
        play.basePiece.AddComponent<setKinematics>();
        play.redMat = new Material();
        play.blueMat = new Material();
        play.win = Text("");
        play.whosturn = Text("");
        play.tie = Text("It's a tie!");
        play.pauseText = Text("Paused");
        play.score = Text("");
        play.resumeButton = new GameObject().AddComponent<Button>();
        play.quitting = new GameObject().AddComponent<Button>();
        play.newGameButton = new GameObject().AddComponent<Button>();
        Engine.Frame(frameTime);
    }

    static GameObject Place(GameObject obj, float x, float y, float width)
    {
        obj.transform.position = new Vector3(x, y, 0);
        obj.transform.localScale = new Vector3(width, 1, 1);
        return obj;
    }

    static GameObject Body(GameObject obj, bool falls)
    {
        Rigidbody body = obj.AddComponent<Rigidbody>();
        body.useGravity = falls;
        body.isKinematic = !falls;
        return obj;
    }

    static TextMeshProUGUI Text(string words)
    {
        TextMeshProUGUI text = new GameObject().AddComponent<TextMeshProUGUI>();
        text.text = words;
        return text;
    }

    /// <summary>
    /// 1 to 7, u, p and esc are the input actions Key1 to Key7, Undo, Pause and Esc; resume, new and
    /// quit click that button while it is shown. Any other line only lets time pass.
    /// </summary>
    public void Handle(string line)
    {
        line = line.Trim();
        string action = line.Length == 1 && "1234567".Contains(line) ? "Key" + line
            : line == "u" ? "Undo" : line == "p" ? "Pause" : line == "esc" ? "Esc" : null;
        if (action != null)
        {
            play.gameObject.SendMessage("On" + action, new InputValue());
        }
        Button button = line == "resume" ? play.resumeButton
            : line == "new" ? play.newGameButton : line == "quit" ? play.quitting : null;
        if (button != null && button.gameObject.activeSelf)
        {
            button.onClick.Invoke();
        }
        for (int frame = 0; frame < framesPerLine && !quit; frame++)
        {
            Engine.Frame(frameTime);
        }
    }

    /// <summary>
    /// The texts that are shown, the buttons by the word that clicks them, and the board, top row
    /// first, with each piece drawn where it is.
    /// </summary>
    public string Show()
    {
        var screen = new StringBuilder();
        screen.AppendLine(play.whosturn.text).AppendLine(play.score.text);
        foreach (TextMeshProUGUI text in new[] { play.win, play.tie, play.pauseText }.Where(t => t.fontSize > 0))
        {
            screen.AppendLine(text.text);
        }
        screen.Append("buttons:");
        foreach (var (button, word) in new[] { (play.resumeButton, "resume"), (play.newGameButton, "new"), (play.quitting, "quit") })
        {
            screen.Append(button.gameObject.activeSelf ? " " + word : "");
        }
        screen.AppendLine().AppendLine("fullscreen " + (UnityEngine.Screen.fullScreen ? "on" : "off"));
        char[][] rows = Enumerable.Range(0, 6).Select(_ => ".......".ToCharArray()).ToArray();
        foreach (GameObject piece in Engine.scene.Where(o => o.CompareTag("piece")))
        {
            int row = 5 - (int)Math.Floor(piece.transform.position.y);
            int column = (int)Math.Round(piece.transform.position.x) + 3;
            if (row >= 0 && row < 6 && column >= 0 && column < 7)
            {
                rows[row][column] = piece.GetComponent<Renderer>().material == play.redMat ? 'R' : 'B';
            }
        }
        foreach (char[] row in rows)
        {
            screen.AppendLine(new string(row));
        }
        return screen.ToString();
    }

    public static void Main()
    {
        var host = new Host();
        Console.WriteLine(host.Show());
        string line;
        while (!host.quit && (line = Console.ReadLine()) != null)
        {
            host.Handle(line);
            if (!host.quit)
            {
                Console.WriteLine(host.Show());
            }
        }
    }
}
