/*
 * Drives the whole game through scripted player commands in xUnit tests, with each test starting
 * fresh at scene 0. The constructor routes every HttpClient request to a local proxy whose reply
 * status a test can change, and sends console output to a shared log. The helpers advance the
 * engine frame by frame until a condition holds, find the cards of the active row, and tap a
 * fitting or a wrong one by its side. Tests read and set game state directly through singletons
 * such as GameManager.Instance. Parallel runs are disabled because the log, the proxy status, the
 * default proxy and the singletons are shared static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Torvotor.Api;
using Torvotor.MoreApps;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program at scene 0 and plays it through the player's commands.</summary>
public class PlayTests
{
    public PlayTests()
    {
        // Clears any catalogue path left by an earlier test, such as the broken-catalogue test.
        Environment.SetEnvironmentVariable(TorvotorApi.CATALOGUE_VARIABLE, null);
        // Requests fail with 502 until a test sets 200, so the Continue test first sees the
        // connection fail.
        LoopbackProxy.Status = 502;
        HttpClient.DefaultProxy = new WebProxy(LoopbackProxy.Address);
        // The log is never cleared, so output from every test piles up in it.
        Console.SetOut(log);
        Player.Start();
    }

    static readonly StringWriter log = new StringWriter();

    /// <summary>Carries out the commands and returns what the program wrote meanwhile.</summary>
    static string Do(params string[] commands)
    {
        // Do returns only the tail written by these commands; if the log already holds 120
        // characters, the result starts at index 120.
        int start = log.GetStringBuilder().Length;
        foreach (var command in commands)
        {
            Player.Do(command);
        }
        return log.ToString().Substring(start);
    }

    static void WaitFor(Func<bool> condition, float seconds = 20f, bool realTime = false)
    {
        // Time is counted in simulated frame seconds, not wall-clock time, and the assert fails
        // once the total reaches the limit.
        for (float t = 0; !condition(); t += Engine.FrameSeconds)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Frame();
            if (realTime)
            {
                // The short sleep gives background threads, such as the proxy and pending HTTP
                // requests, real time to finish between frames.
                Thread.Sleep(2);
            }
        }
    }

    static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }
    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    static void StartGame()
    {
        WaitFor(() => Scene == 1);
        Do("wait 1", "click Play");
        WaitFor(() => Scene == 3);
    }

    static CardBehaviour[] Row()
    {
        // The active row is every card whose queue number equals the game's active queue number.
        return Object.FindObjectsOfType<CardBehaviour>().Where(c => c.myQueueNumber == GameManager.Instance.activeQueueNumber).ToArray();
    }

    static bool Fits(CardBehaviour card)
    {
        int difference = Math.Abs(card.value - GameManager.Instance.nowActiveCardValue);
        // A difference of 12 lets the values wrap, so 14 and 2 count as neighbours, as the
        // FourteenAndTwo test checks.
        return difference == 1 || difference == 12;
    }

    /// <summary>Waits for the active row to report in, then taps a fitting or a wrong card.</summary>
    static CardBehaviour Tap(bool fitting)
    {
        WaitFor(() => Row().Length > 0);
        Engine.Frame();
        // First throws when the row has no card of the wanted kind.
        var card = Row().First(c => Fits(c) == fitting);
        // Side 1 maps to Left, the side equal to the card count maps to Right, and any other side
        // maps to Middle; with two cards, side 2 is Right.
        Do("click " + (card.sideControl == 1 ? "Left" : card.sideControl == card.activeCardAmount ? "Right" : "Middle"));
        return card;
    }

    static ChipBehaviour PlayToChip()
    {
        // Taps fitting cards for up to 100 rows and stops at the first row that holds a chip; if
        // none appears, it throws.
        for (int rows = 0; rows < 100; rows++)
        {
            WaitFor(() => Row().Length > 0);
            var chip = Object.FindObjectsOfType<ChipBehaviour>().FirstOrDefault(c => c.myQueueNumber == GameManager.Instance.activeQueueNumber);
            if (chip != null)
            {
                return chip;
            }
            Tap(true);
        }
        throw new Exception("no chip");
    }

    [Fact]
    public void StartupShowsATipAndLoadsTheMenuAfterOneSecond()
    {
        Assert.Matches(@"^Tip #[1-4]\n", Find<LoadingScene>().myText.text);
        // The menu scene must load between 0.9 and 1.1 seconds after startup.
        Do("wait 0.9");
        Assert.Equal(0, Scene);
        Do("wait 0.2");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void PlayStartsTheGameWithTheFirstCardAtTheOriginAndSevenRows()
    {
        StartGame();
        Assert.Equal(Vector3.zero, GameManager.Instance.myTouchManager.activeCard.transform.position);
        // Cards with queue number 9999 are left out. Each remaining row must hold two cards at
        // height queue number plus one.
        var rows = Object.FindObjectsOfType<CardBehaviour>().Where(c => c.myQueueNumber != 9999).GroupBy(c => c.myQueueNumber).ToList();
        Assert.Equal(7, rows.Count);
        Assert.All(rows, row => Assert.True(row.Count() == 2 && row.All(c => c.transform.position.y == row.Key + 1)));
    }

    [Fact]
    public void AFittingTapScoresAndCentresTheCardAndAWrongTapLoses()
    {
        StartGame();
        var card = Tap(true);
        Assert.Equal(1, GameManager.Instance.score);
        Assert.Equal("1", Find<ScoreText>().GetComponent<UnityEngine.UI.Text>().text);
        Assert.Same(card, TouchManager.Instance.activeCard);
        Assert.InRange(card.transform.position.x, -0.05f, 0.05f);
        Tap(false);
        Assert.False(GameManager.Instance.canGo);
        Assert.Equal("Earn: 1 points", Find<EarnedPointsText>().GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(MusicManager.Instance.loseSound.isPlaying);
    }

    [Fact]
    public void FourteenAndTwoAreNeighbours()
    {
        StartGame();
        WaitFor(() => Row().Length > 0);
        // The active value is forced to 14, the left card to 2 and the others to 5, so the left
        // card fits only through the wrap rule: |2 − 14| = 12.
        GameManager.Instance.nowActiveCardValue = 14;
        foreach (var card in Row())
        {
            card.value = card.sideControl == 1 ? 2 : 5;
        }
        Do("wait 0.1", "click Left");
        Assert.Equal(1, GameManager.Instance.score);
    }

    [Fact]
    public void TheActiveCardReachingTheTableEdgeEndsTheRound()
    {
        StartGame();
        var edge = Find<EdgeOfTableBehaviour>();
        // No card is tapped, so the round ends on its own. Afterwards the timer text must stay
        // frozen for three seconds.
        WaitFor(() => !GameManager.Instance.canGo);
        Assert.InRange(GameManager.Instance.myTouchManager.activeCard.transform.position.y, -4.1f, -3.9f);
        Assert.True(Find<ButtonBehaviour>().loseMenu.activeSelf);
        Assert.False(edge.gameObject.activeSelf);
        string time = Find<Timer>().GetComponent<UnityEngine.UI.Text>().text;
        Do("wait 3");
        Assert.Equal(time, Find<Timer>().GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void ContinueWaitsForTheConnectionAndWorksOncePerGame()
    {
        StartGame();
        Tap(false);
        var buttons = Find<ButtonBehaviour>();
        // The proxy still answers 502, so the test waits in real time until the game logs the
        // failed check.
        WaitFor(() => log.ToString().Contains("INTERNET: fail"), 30f, true);
        Assert.Contains("Nothing named Continue", Do("click Continue"));
        Assert.Equal(Color.gray, buttons.continueButtonImage.color);
        // With 200 the connection check succeeds, and the Continue button becomes enabled.
        LoopbackProxy.Status = 200;
        WaitFor(() => buttons.continueButton.enabled, 30f, true);
        Assert.Contains("ad shown", Do("click Continue"));
        Assert.True(GameManager.Instance.canGo);
        Assert.False(buttons.loseMenu.activeSelf);
        string time = Find<Timer>().GetComponent<UnityEngine.UI.Text>().text;
        Do("wait 5");
        Assert.NotEqual(time, Find<Timer>().GetComponent<UnityEngine.UI.Text>().text);
        // A second loss in the same game must leave Continue disabled.
        Tap(false);
        Do("wait 5");
        Assert.False(buttons.continueButton.enabled);
    }

    [Fact]
    public void AChipOnThePickedRowAddsTen()
    {
        StartGame();
        PlayToChip();
        int score = GameManager.Instance.score;
        Tap(true);
        // The fitting tap scores 1 and the chip adds 10, so the score rises by 11.
        Assert.Equal(score + 11, GameManager.Instance.score);
        Assert.NotNull(Find<ChipScoreBehaviour>());
    }

    [Fact]
    public void PlayAgainStartsAnEmptyTableAndMenuReturnsToTheMenu()
    {
        StartGame();
        Tap(true);
        Tap(false);
        Do("click PlayAgain");
        Assert.Equal(0, GameManager.Instance.score);
        Assert.True(GameManager.Instance.canGo);
        // After the reset the table holds fifteen cards and the score is back to 0.
        Assert.Equal(15, Object.FindObjectsOfType<CardBehaviour>().Length);
        Assert.False(Find<ButtonBehaviour>().loseMenu.activeSelf);
        Tap(false);
        Do("click Menu");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void NoAdsIsNotPaidUntilTheStoreApprovesIt()
    {
        WaitFor(() => Scene == 1);
        // The first purchase is refused. ApproveNextPurchase then lets the following click
        // succeed.
        Assert.Contains("Purchase of NoAds failed", Do("click NoAds"));
        Assert.False(SALMethods.Instance.CheckIfNoAds());
        UnityPurchasing.ApproveNextPurchase();
        Do("click NoAds");
        Assert.True(SALMethods.Instance.CheckIfNoAds());
        Do("click Play");
        WaitFor(() => Scene == 3);
        Assert.Equal("continue", Find<ButtonBehaviour>().contiuneButtonText.text);
    }

    [Fact]
    public void AchievementAtFiftyIsReportedWhenAChipJumpsPastIt()
    {
        StartGame();
        PlayToChip();
        // 44 + 1 + 10 = 55, so the chip jumps past 50 in one tap.
        GameManager.Instance.score = 44;
        Tap(true);
        Assert.Equal(55, GameManager.Instance.score);
        Tap(false);
        Do("click Menu");
        Assert.Contains("ACHIEVEMENT_ID_50_POINTS", Do("click Achievements"));
    }

    [Fact]
    public void EscapeClosesTheAboutPanelThenQuits()
    {
        WaitFor(() => Scene == 1);
        var about = Find<MainMenu>().aboutusMenuAnimator;
        Do("click About");
        Assert.False(about.GetBool("goToIdle"));
        // The first escape only closes the panel. Only after the 2.5-second animation reaches idle
        // does a second escape quit.
        Do("key escape");
        Assert.True(about.GetBool("goBack"));
        Assert.False(Engine.Quitting);
        Do("wait 2.5");
        Assert.True(about.GetBool("goToIdle"));
        Do("key escape");
        Assert.True(Engine.Quitting);
    }

    static MoreAppsItem[] OpenMoreApps(float seconds)
    {
        WaitFor(() => Scene == 1);
        // Waits one second in the menu before clicking, then waits the given time for the list to
        // load.
        Do("wait 1", "click MoreApps", "wait " + seconds);
        Assert.Equal(5, Scene);
        return Object.FindObjectsOfType<MoreAppsItem>();
    }

    [Fact]
    public void MoreAppsListsTheCatalogueAndOpensAReleasedApp()
    {
        var items = OpenMoreApps(2f);
        // Each app is listed twice, and each icon is named after its app.
        Assert.Equal(new[] { "Solitaire Tower", "Dice Run", "Solitaire Tower", "Dice Run" }, items.Select(i => i.SimpleAppInfo.Name));
        Assert.All(items, i => Assert.Equal(i.SimpleAppInfo.Name, i.Icon.name));
        Do("click Dice Run");
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.dicerun", Engine.OpenedUrl);
    }

    [Fact]
    public void MoreAppsFallsBackToTheDefaultsWhenTheCatalogueIsBroken()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "not a catalogue");
        Environment.SetEnvironmentVariable(TorvotorApi.CATALOGUE_VARIABLE, path);
        // With an unreadable catalogue the list is still empty after 2.5 seconds, and the defaults
        // appear one second later.
        Assert.Empty(OpenMoreApps(2.5f));
        Do("wait 1");
        Assert.Equal(new[] { "Card Tower", "Chip Stack", "Card Tower", "Chip Stack" }, Object.FindObjectsOfType<MoreAppsItem>().Select(i => i.SimpleAppInfo.Name));
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        WaitFor(() => Scene == 1);
        Do("click RateUs");
        Assert.Equal("http://play.google.com/store/apps/details?id=YOUR_APP_PACKAGE_ID", Engine.OpenedUrl);
    }

    [Fact]
    public void TheBannerBackdropIsPlacedAtTheBottomAfterStartup()
    {
        Do("wait 0.1");
        var banner = Find<Torvotor.Utils.AdMobBannerBackground>().transform;
        // The backdrop sits at −5.12. The line sits 10.24 × 100 / 1080 ≈ 0.948 higher, near
        // −4.172, checked to three decimals.
        Assert.Equal(-5.12f, banner.Find("Background").position.y, 3);
        Assert.Equal(-5.12f + 10.24f * 100f / 1080f, banner.Find("Line").position.y, 3);
        Assert.True(banner.Find("Line").gameObject.activeSelf);
    }
}

/// <summary>A loopback HTTP proxy that answers every request with Status; nothing leaves this machine.</summary>
static class LoopbackProxy
{
    /// <summary>
    /// Volatile because the proxy thread reads it while tests write it.
    /// </summary>
    public static volatile int Status = 502;
    /// <summary>
    /// Port 0 makes the operating system pick a free port, which Address then reads back from the
    /// listener.
    /// </summary>
    static readonly TcpListener listener = Listen();
    public static string Address { get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

    static TcpListener Listen()
    {
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        // A background thread, so it does not keep the process alive. It serves one connection at
        // a time.
        new Thread(() =>
        {
            while (true)
            {
                using (var client = tcp.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                {
                    // Skips the request line and headers up to the blank line; any body is left
                    // unread.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    // The reply has an empty body and closes the connection, so each request needs
                    // a new connection.
                    var answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 " + Status + " Proxy\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    client.GetStream().Write(answer, 0, answer.Length);
                }
            }
        }) { IsBackground = true }.Start();
        return tcp;
    }
}
