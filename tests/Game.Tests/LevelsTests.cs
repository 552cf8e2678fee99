/*
 * Loads, one after another in a single running game, every level named both in the first column of
 * scenes.txt and in Levels.List. It collects each level that fails to appear or logs an error.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelsTests : GameTest
{
    [Fact]
    public void EveryLevelOfTheTableLoadsFromTheRunningGame()
    {
        HashSet<string> table = new HashSet<string>(File.ReadAllLines(Path.Combine(Application.dataPath, "scenes.txt"))
            .Select(line => line.Split(' ')[0]));
        List<string> levels = Levels.List().Keys.Where(table.Contains).ToList();
        Assert.NotEmpty(levels);
        Start(levels[0]);
        Profiles.current.options.showTutorial = false;
        List<string> failures = new List<string>();
        foreach (string level in levels)
        {
            errors.Clear();
            App.LoadLevel(level);
            Run("wait 10");
            // Failures are gathered instead of asserted one at a time, so a single run reports
            // every broken level.
            if (GameObject.Find(level) == null)
                failures.Add(level + ": not loaded");
            else if (errors.Count > 0)
                failures.Add(level + ": " + errors[0]);
        }
        Assert.Empty(failures);
    }
}
