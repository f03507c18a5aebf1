/*
 * Runs Program.Main with the console redirected and checks the printed run. It must start at Day
 * 1, state the first mission's goal, log a timed road count, and end with a win, nothing collected
 * and the mission saved as done.
 */
using System;
using System.IO;
using Xunit;

public class StartTests : GameTest {
    [Fact]
    public void TheStartListsTheDayAndDrivesTheFirstMissionToASavedWin() {
        StringWriter swOutput = new StringWriter();
        TextWriter twConsole = Console.Out;
        Console.SetOut(swOutput);
        try {
            Program.Main();
        } finally {
            Console.SetOut(twConsole);
        }
        string sOutput = swOutput.ToString();
        Assert.StartsWith("Day 1", sOutput);
        Assert.Contains("Go to the finish: Go 20 km", sOutput);
        Assert.Contains("1s  Road Count  ", sOutput);
        Assert.EndsWith("Mission won" + Environment.NewLine + "Collected: gold 0, IAP 0, cores 0/0/0" + Environment.NewLine + "Saved as done: yes" + Environment.NewLine, sOutput);
    }
}
