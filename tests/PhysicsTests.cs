using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

public class PhysicsTests
{
    [Fact]
    public void APieceLandingOnThePieceBelowItFreezes()
    {
        Host host = Start(out _);
        Play(host, "11");
        GameObject top = Engine.scene.Where(o => o.CompareTag("piece")).OrderBy(o => o.transform.position.y).Last();
        // The lower piece's centre is at y 0.5 on the bar's top at 0, so the upper one's is at
        // 1.5.
        Assert.Equal(new Vector3(-3, 1.5f, 0), top.transform.position);
        Assert.True(top.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void NewGameKeepsTheScoreClearsTheBoardAndDropsAndReturnsTheBar()
    {
        Host host = Start(out char first);
        Play(host, "4343434");
        Vector3 barStart = host.play.bar.transform.position;
        TextWriter console = System.Console.Error;
        var log = new StringWriter();
        // The stub's Debug.Log writes to Console.Error, so this captures the game's log.
        System.Console.SetError(log);
        host.Handle("new");
        System.Console.SetError(console);
        // The bar came to rest away from its start, on the floor, then was moved back.
        Assert.Contains("??", log.ToString());
        Assert.Contains("AKLDCLM", log.ToString());
        Assert.Equal(barStart, host.play.bar.transform.position);
        Assert.DoesNotContain(Engine.scene, o => o.CompareTag("piece"));
        Assert.Equal(first == 'R' ? "R: 1 B: 0" : "R: 0 B: 1", host.play.score.text);
        Assert.Equal(0, host.play.win.fontSize);
        Assert.EndsWith("Players turn", host.play.whosturn.text);
        host.Handle("4");
        // Show ends with a line break, so [^2] is the bottom row.
        Assert.Matches("^\\.\\.\\.[RB]\\.\\.\\.$", host.Show().Split('\n')[^2]);
    }
}
