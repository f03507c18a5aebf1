/*
 * Tests of the network time and of the daily reward flow. WWW is sent, through the WWW_SERVER
 * setting, to small TCP servers on the loopback address that answer every request with a fixed
 * Date header. A ManualResetEventSlim gates those answers, so a test can hold a request open,
 * check the state before the answer, and then release it. StepUntil advances frames while the HTTP
 * fetch runs on a background task. Menu builds the objects that GameInterruptController and
 * DailyRewardListLoader work on. Dispose releases the gate, stops the servers and clears the
 * setting, so later WWW requests go to their own addresses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;

public class DailyRewardTests : GameTest, IDisposable {
    /// <summary>
    /// Holds every server started by Serve, so that Dispose can stop them all.
    /// </summary>
    readonly List<TcpListener> m_lsServers = new List<TcpListener>();
    /// <summary>The servers answer once this is set.</summary>
    readonly ManualResetEventSlim m_evAnswer = new ManualResetEventSlim(true);

    /// <summary>A server on 127.0.0.1 for WWW, answering p_sStatus with a Date.</summary>
    void Serve(string p_sStatus = "200 OK") {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint below.
        TcpListener oServer = new TcpListener(IPAddress.Loopback, 0);
        oServer.Start();
        m_lsServers.Add(oServer);
        // The setting is process-wide and WWW reads it when it is constructed, so the most recent
        // Serve call receives every new request.
        Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + ((IPEndPoint)oServer.LocalEndpoint).Port);
        Task.Run(() => {
            // Handles one request per connection. Once the listener is stopped, AcceptTcpClient
            // throws and the task ends.
            while (true) {
                using TcpClient oClient = oServer.AcceptTcpClient();
                NetworkStream oStream = oClient.GetStream();
                StreamReader oReader = new StreamReader(oStream);
                // Reads the request headers up to the blank line. A GET has no body, so the reply
                // can follow directly.
                while (oReader.ReadLine() is { Length: > 0 }) { }
                // The request has already been read at this point, so while the gate is reset the
                // client is left waiting for an answer.
                m_evAnswer.Wait();
                // Content-Length 0 and Connection: close give an empty body and end the exchange.
                // The Date header carries the value the time tests expect back.
                oStream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + p_sStatus + "\r\nDate: Sun, 06 Mar 2022 21:05:09 GMT\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
            }
        });
    }

    /// <summary>
    /// Hides the base Dispose with new. The gate is set first so that any server thread waiting at
    /// Wait is freed before the listeners are stopped.
    /// </summary>
    public new void Dispose() {
        m_evAnswer.Set();
        m_lsServers.ForEach(s => s.Stop());
        Environment.SetEnvironmentVariable("WWW_SERVER", null);
        base.Dispose();
    }

    /// <summary>The running coroutines (awaiting WWW).</summary>
    static readonly IList s_lsCoroutines = (IList)typeof(Host).GetField("m_lsCoroutines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>Steps frames, sleeping a little between them, until p_fDone or 10 s.</summary>
    static void StepUntil(Func<bool> p_fDone) {
        Stopwatch oWatch = Stopwatch.StartNew();
        // When the 10 s limit is reached the loop just returns, and the caller's asserts decide
        // the outcome. The sleep gives the background fetch time between frames.
        while (!p_fDone() && oWatch.ElapsedMilliseconds < 10000) {
            Thread.Sleep(5);
            Host.Step();
        }
    }

    /// <summary>The menu's canvas, "GameInterupt" and the closed daily reward dialog with its cells.</summary>
    static GameInterruptController Menu() {
        Database();
        Make("GameInterupt", null, typeof(GameInterruptController));
        // The Canvas carries both GetTimeFromGoogle and the GameInterruptController that is
        // returned. A second controller sits on the object named GameInterupt.
        GameInterruptController oInterrupt = Make("Canvas", null, typeof(GetTimeFromGoogle), typeof(GameInterruptController)).GetComponent<GameInterruptController>();
        GameObject goDialog = oInterrupt.g_goDailyRewardDialog = Make("DailyRewardDialog", null);
        goDialog.SetActive(false);
        GameObject goRewards = Make("Rewards", goDialog);
        // Builds seven cells named "1" to "7", one per day, each with Icon, Value, Rewarded and
        // Image children. The icon starts at scale zero so the scale the loader sets can be
        // checked.
        for (int nDay = 1; nDay <= 7; nDay++) {
            GameObject goCell = Make(nDay.ToString(), goRewards);
            Make("Icon", goCell, typeof(Image)).transform.localScale = Vector3.zero;
            Label("Value", goCell);
            Make("Rewarded", goCell).SetActive(false);
            Make("Image", goCell).SetActive(false);
        }
        DailyRewardListLoader oLoader = goDialog.AddComponent<DailyRewardListLoader>();
        oLoader.g_goButtonReward = Make("ButtonReward", goDialog);
        Label("Text", oLoader.g_goButtonReward);
        // Seven icons are made, and the list test expects the sprite at index DayLog − 1 in each
        // day's cell.
        oLoader.g_srIconItemList = Sprites("Icon", 7);
        return oInterrupt;
    }

    [Fact]
    public void NetworkTimeComesFromTheDateHeaderAndStaysDefaultBeforeAnAnswerAndAfterAnError() {
        // The gate is reset before the request, so 0.2 s pass with no answer and the time must
        // still be the default.
        m_evAnswer.Reset();
        Serve();
        GetTimeFromGoogle oTime = Make("Time", null, typeof(GetTimeFromGoogle)).GetComponent<GetTimeFromGoogle>();
        Host.Run(0.2f);
        Assert.False(oTime.CheckGetTimeSucceed());
        Assert.Equal(new DateTime(), oTime.GetGoogleTime());
        m_evAnswer.Set();
        StepUntil(oTime.CheckGetTimeSucceed);
        Assert.Equal(new DateTime(2022, 3, 6, 21, 5, 9), oTime.GetGoogleTime());

        // Two failures follow: an answer of 500, then a server stopped before it accepts, so the
        // connection is refused. Neither failure changes the default time.
        foreach (bool bListening in new[] { true, false }) {
            Serve("500 Internal Server Error");
            if (!bListening) {
                // The last entry is the server just started, and WWW_SERVER still names its port.
                m_lsServers[^1].Stop();
            }
            oTime = Make("Time", null, typeof(GetTimeFromGoogle)).GetComponent<GetTimeFromGoogle>();
            Host.Step();
            // Stops when either the time has been received or no coroutine is left; the latter
            // means the failed fetch has ended.
            StepUntil(() => oTime.CheckGetTimeSucceed() || s_lsCoroutines.Count == 0);
            Assert.False(oTime.CheckGetTimeSucceed());
            Assert.Equal(new DateTime(), oTime.GetGoogleTime());
        }
    }

    [Fact]
    public void DailyRewardCheckStartsOnceTheMenuTutorialIsDone() {
        Serve();
        GameInterruptController oInterrupt = Menu();
        // Without MenuTutorial the check does not start: the time arrives, 1.1 s pass, and the
        // dialog stays closed with g_nLogCount still 0.
        Make("DailyReward", null, typeof(DailyRewardController)).GetComponent<DailyRewardController>().g_goCanvas = oInterrupt.gameObject;
        StepUntil(oInterrupt.GetComponent<GetTimeFromGoogle>().CheckGetTimeSucceed);
        Host.Run(1.1f);
        Assert.False(oInterrupt.g_goDailyRewardDialog.activeSelf);
        Assert.Equal(0, ThroughSceneVariables.g_nLogCount);

        PlayerPrefs.SetInt("MenuTutorial", 1);
        // Once MenuTutorial is set to 1, a new DailyRewardController opens the dialog within one
        // frame.
        Make("DailyReward", null, typeof(DailyRewardController)).GetComponent<DailyRewardController>().g_goCanvas = oInterrupt.gameObject;
        Host.Step();
        Assert.True(oInterrupt.g_goDailyRewardDialog.activeSelf);
    }

    [Fact]
    public void ANewLoginDateCountsADayOffersTheVideoAndOneRewardWhileTheSameDateDoesNothing() {
        m_evAnswer.Reset();
        Serve();
        GameInterruptController oInterrupt = Menu();
        GameObject goDialog = oInterrupt.g_goDailyRewardDialog;
        Host.Step();
        oInterrupt.CheckGoogleTime();
        // With the answer held, 1.5 s pass and the dialog stays closed, which shows the check
        // waits for the network time.
        Host.Run(1.5f);
        Assert.False(goDialog.activeSelf);
        m_evAnswer.Set();
        StepUntil(() => goDialog.activeSelf);
        PlayerDb dbSaved = DbFile.Load<PlayerDb>("PlayerDb.xml");
        // A first login on a new date gives LogCount 1, the Date header's day, month and year as
        // the last login, one reward available and the daily video offered. All of this is saved
        // to PlayerDb.xml.
        Assert.Equal((1, 6, 3, 2022, 1, 1), (dbSaved.LogCount, dbSaved.LastLogDay, dbSaved.LastLogMonth, dbSaved.LastLogYear, dbSaved.DailyRewardAvaiable, PlayerPrefs.GetInt("DailyVideo")));

        Host.Step();
        DailyRewardListLoader oLoader = goDialog.GetComponent<DailyRewardListLoader>();
        Assert.Equal("Reward day 1", TextOf(oLoader.g_goButtonReward, "Text"));
        // The second call gives nothing, because the first sets DailyRewardAvaiable to 0. The
        // saved files therefore show gold at 1100 and day 1's GiveStatus at 1.
        oLoader.GetReward();
        oLoader.GetReward();
        dbSaved = DbFile.Load<PlayerDb>("PlayerDb.xml");
        Assert.Equal((1100, 0, 1), (dbSaved.Gold, dbSaved.DailyRewardAvaiable, DbFile.Load<DailyRewardDbs>("DailyRewardDbs.xml").DailyRewardDbList[0].GiveStatus));
        Assert.True(Child(goDialog, "Rewards", "1", "Rewarded").activeSelf);

        goDialog.SetActive(false);
        PlayerPrefs.SetInt("DailyVideo", 0);
        // The same date again opens no dialog: the counters stay as they were and the DailyVideo
        // offer is not renewed.
        oInterrupt.CheckGoogleTime();
        Host.Step();
        Assert.False(goDialog.activeSelf);
        Assert.Equal((1, 0, 0), (ThroughSceneVariables.g_nLogCount, ThroughSceneVariables.g_nDailyRewardAvaiable, PlayerPrefs.GetInt("DailyVideo")));
    }

    [Fact]
    public void RewardListFillsEachDaysCellHighlightsTodayAndGivesTodaysItem() {
        GameObject goDialog = Menu().g_goDailyRewardDialog;
        // Edits the loaded reward list in memory: day 1 is marked given and the login count is set
        // to 2, so the dialog treats day 2 as today.
        DailyRewardDb[] arRewards = Db<DailyRewardDbLoader>().m_oDailyRewardDbList.DailyRewardDbList;
        arRewards[0].GiveStatus = 1;
        ThroughSceneVariables.g_nLogCount = 2;
        goDialog.SetActive(true);
        Host.Step();
        DailyRewardListLoader oLoader = goDialog.GetComponent<DailyRewardListLoader>();

        Assert.Equal("Reward day 2", TextOf(oLoader.g_goButtonReward, "Text"));
        foreach (DailyRewardDb db in arRewards) {
            GameObject goCell = Child(goDialog, "Rewards", db.DayLog.ToString());
            Assert.Same(oLoader.g_srIconItemList[db.DayLog - 1], Child(goCell, "Icon").GetComponent<Image>().sprite);
            // Items with an IDItem below 14 get an icon scale of 0.3; all others get 1.
            Assert.Equal(db.IDItem < 14 ? 0.3f : 1f, Child(goCell, "Icon").transform.localScale.x);
            Assert.Equal("+" + db.Count, TextOf(goCell, "Value"));
            // Rewarded shows only on day 1, the given day, and Image highlights only day 2, today.
            Assert.Equal(db.DayLog == 1, Child(goCell, "Rewarded").activeSelf);
            Assert.Equal(db.DayLog == 2, Child(goCell, "Image").activeSelf);
        }
        // A reward is given only while one is available, so this is set before GetReward. Day 2's
        // item ends up as 1000 gold and one Core1.
        ThroughSceneVariables.g_nDailyRewardAvaiable = 1;
        oLoader.GetReward();
        Assert.Equal((1000, 1), (ThroughSceneVariables.g_nGold, ThroughSceneVariables.g_nCore1));
    }
}
