/*
 * Drives the game from its start, through naming a profile, to the credits screen. It then checks
 * that the scrolled credits area holds one line for each key of the credits table, and that each
 * line's text and colour match that table while the area scrolls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own text where a screen lays it out from a whole table.
/// </summary>
public class TextTests : GameTest
{
    [Fact]
    public void TheCreditsRollEveryLineOfTheirTableWithTheTitlesInYellow()
    {
        Start();
        // Typing a name and pressing OK gets past the profile prompt before the credits button is
        // clicked.
        Run("wait 150", "type Anna", "click m_btnOk", "wait 30", "click m_creditsButton", "wait 30");
        Transform area = GameObject.Find("ScrolledArea").transform;
        // The area's height is sampled before 30 more waits, so a larger value afterwards shows
        // that the credits roll upward.
        float y = area.localPosition.y;
        Run("wait 30");
        List<string> keys = Localization.TableKeys("credits");
        List<TextMesh> lines = keys.Select(key => area.Find(key).GetComponent<TextMesh>()).ToList();

        Assert.NotEmpty(keys);
        Assert.Equal(keys.Select(key => Localization.GetString(key, "credits")), lines.Select(line => line.text.Replace("\n", " ")));
        // Lines whose keys contain "title" must render yellow, and all other lines must not.
        Assert.Equal(keys.Select(key => key.Contains("title")), lines.Select(line => line.renderer.material.color == Color.yellow));
        Assert.True(area.localPosition.y > y);
        Assert.Empty(errors);
    }
}
