using System.IO;
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    // 05_workshop with Leonardo's head in the inventory: his dialog movie plays, then the found picture.
    void StartWorkshopWithTheHead()
    {
        Start("05_workshop");
        Tools.Add("05_head_bronelom");
        App.LoadLevel("05_workshop");
        Run("wait 2");
    }

    static string Shown(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null && go.renderer.enabled ? go.GetComponent<TextMesh>().text : null;
    }

    [Fact]
    public void ADialogMovieShowsItsSubtitlesInTimeAndEndsAfterItsLength()
    {
        Directory.CreateDirectory(dataDir);
        File.WriteAllText(Path.Combine(dataDir, "05_dialog_leonard_2.srt.txt"),
            "1\n00:00:01,000 --> 00:00:03,000\nMy head!\n\n2\n00:00:04,000 --> 00:00:05,000\nLook here.\n");
        Start("05_workshop");
        Localization.rootDirectory = dataDir;
        Tools.Add("05_head_bronelom");
        App.LoadLevel("05_workshop");
        Run("wait 60");
        string first = Shown("Subtitle text");
        Run("wait 45");
        string between = Shown("Subtitle text");
        Run("wait 30");
        string second = Shown("Subtitle text");
        Run("wait 150");
        bool playingAt10s = GameObject.Find("movie_05_dialog_leonard_2") != null;
        Run("wait 60");

        Assert.Equal(new[] { "My head!", null, "Look here." }, new[] { first, between, second });
        Assert.True(playingAt10s);
        Assert.True(GameObject.Find("movie_05_dialog_leonard_2") == null);
        Assert.Equal("image_screen", App.screenStack.Top().name);
        Assert.Empty(errors);
    }
}
