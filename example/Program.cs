// The start: it does the engine's host part. It builds the game's scenes from their objects and
// components (blank placeholder art), runs the frames and takes commands, one a line.
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// Commands run in the order read, and each one is followed by 0.1 s of frames, so a script's
/// timing is the sum of its commands.
/// </summary>
public static class Program
{
    static readonly string[] colors = { "Blue", "Red", "Green", "Yellow" };

    public static void Main()
    {
        Start();
        string line;
        // isQuitting is checked before the read, so after Application.Quit no further line is
        // taken; end of input also ends the loop.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // A command that throws, such as one with too few words, is reported, and the loop
                // goes on with the world as that command left it.
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>A fresh world with the Start scene loaded and run for a moment, as the game opens.</summary>
    public static void Start()
    {
        // Reset runs first, so a second Start begins with no objects, prefs, timers or server
        // messages left from the last run.
        Engine.Reset();
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Start_Snake_Ladder", BuildSnakeLadderStart);
        Engine.RegisterScene("LM_Game", BuildGame);
        SceneManager.LoadScene("Start");
        Run(0.5f);
    }

    public static void Run(float seconds)
    {
        // Each frame is 0.02 s, so 50 make a second: 0.5 s is 25 frames and 0.1 s is 5. A zero or
        // negative length runs no frame.
        for (int frame = 0; frame < Math.Round(seconds * 50); frame++) Engine.RunFrame(0.02f);
    }

    /// <summary>Carries out one command, then runs 0.1 s of frames.</summary>
    public static void Command(string line)
    {
        // Words are split on single spaces, so two spaces in a row give an empty word; rest is
        // empty for a one-word command.
        string[] words = line.Trim().Split(' ');
        string rest = string.Join(" ", words, 1, words.Length - 1);
        switch (words[0])
        {
            case "scene":
                SceneManager.LoadScene(rest);
                break;
            case "pref":
                // The value is everything from the third word on. A whole number is stored as an
                // int and anything else as a string, so "pref GuestName 42" stores an int that
                // GetString will not return.
                string value = string.Join(" ", words, 2, words.Length - 2);
                if (int.TryParse(value, out int number)) PlayerPrefs.SetInt(words[1], number);
                else PlayerPrefs.SetString(words[1], value);
                break;
            case "tap":
                // Find sees only active objects and takes the first with that name; a missing,
                // buttonless or switched-off target is only reported.
                Button button = GameObject.Find(rest)?.GetComponent<Button>();
                if (button == null || !button.interactable) Console.WriteLine(rest + " can't be tapped");
                else button.onClick.Invoke();
                break;
            case "wait":
                // Command always adds 0.1 s afterwards, so "wait 2" runs 95 + 5 = 100 frames, 2 s
                // in all.
                Run(float.Parse(rest) - 0.1f);
                break;
            case "fbuser":
                // Takes three one-word values: id, name and email.
                FB.account = new Dictionary<string, object> { ["id"] = words[1], ["name"] = words[2], ["email"] = words[3] };
                break;
            case "adresult":
                // The name must match a ShowResult exactly; it applies to every later ad until it
                // is changed or Reset runs.
                Advertisement.result = Enum.Parse<ShowResult>(rest);
                break;
            case "room":
                // The words after the room id are opponents written as id:name:country, the
                // country being the server's one-based id; the list is emptied first so it holds
                // only these.
                GlobalUtility.Instance.id = words[1];
                GlobalUtility.Instance.opponents.Clear();
                for (int i = 2; i < words.Length; i++)
                {
                    string[] opponent = words[i].Split(':');
                    GlobalUtility.Instance.opponents.Add(new JoinedRoomOpponentData { id = opponent[0], name = opponent[1], country = opponent[2], dp = Art(opponent[1] + " dp") });
                }
                break;
            case "left":
                // Needs the LM_Game scene: without an active game controller the call throws and
                // the error is printed.
                GlobalUtility.Instance.idsWhoLeftTheGame.Add(rest);
                LM_Global.GetGameController().GetComponent<LM_TurnManager>().SomeOneLeftTheGame();
                break;
            case "block":
                GlobalUtility.Instance.is_blocked = 1;
                break;
            case "press":
                NPBinding.UI.PressButton();
                break;
            case "show":
                foreach (GameObject root in Engine.Roots) Show(root.transform, "");
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                // An unknown command runs no frames.
                return;
        }
        Run(0.1f);
    }

    // Prints the active objects that show something: texts, sprites and whether buttons can be tapped.
    static void Show(Transform item, string indent)
    {
        // The 76 numbered places show nothing, so "Places" is passed over whole.
        if (!item.gameObject.activeSelf || item.name == "Places") return;
        Text text = item.GetComponent<Text>();
        Image image = item.GetComponent<Image>();
        Button button = item.GetComponent<Button>();
        // An object with nothing to show is still printed when it has children, so the tree keeps
        // its shape.
        if (text != null || image != null || button != null || item.childCount > 0)
        {
            string line = indent + item.name;
            if (text != null) line += " \"" + text.text + "\"";
            // A sprite with an empty name, such as one loaded by UpdateDP, is printed by its size
            // instead.
            if (image != null) line += image.sprite == null ? " (no sprite)" : image.sprite.name != "" ? " <" + image.sprite.name + ">" : " <picture " + image.sprite.texture.width + "x" + image.sprite.texture.height + ">";
            // The home of the colour whose turn it is has an alpha below 1 while it fades.
            if (image != null && image.color.a < 1) line += " fading";
            // A fill of one half prints as "timer 0.50"; red is added only for exactly Color.red.
            if (image != null && image.fillAmount < 1) line += " timer " + image.fillAmount.ToString("0.00") + (image.color.Equals(Color.red) ? " red" : "");
            if (item.localScale.x == 0) line += " hidden";
            if (button != null) line += button.interactable ? " [tap]" : " [off]";
            Console.WriteLine(line);
        }
        for (int i = 0; i < item.childCount; i++) Show(item.GetChild(i), indent + "  ");
    }

    /// <summary>
    /// A 1x1 placeholder whose name is what Show prints, so the name stands for the art.
    /// </summary>
    static Sprite Art(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static GameObject Make(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static Text MakeText(string name, Transform parent, string text = "")
    {
        Text component = Make(name, parent).AddComponent<Text>();
        component.text = text;
        return component;
    }

    static Image MakeImage(string name, Transform parent, string art = null)
    {
        Image image = Make(name, parent).AddComponent<Image>();
        // With no art the image has no sprite, and Show prints "(no sprite)".
        image.sprite = art == null ? null : Art(art);
        return image;
    }

    static GameObject MakeButton(string name, Transform parent, Action onTap)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Button>().onClick.AddListener(onTap);
        return go;
    }

    static void BuildStart()
    {
        // Built on every load of Start; on a reload, GlobalUtility.Awake destroys this copy with
        // all its components, so only the first copy's settings count.
        GameObject global = Make("GlobalUtility", null);
        // SoundManager plays through the AudioSource on this same object.
        global.AddComponent<AudioSource>();
        SoundManager sound = global.AddComponent<SoundManager>();
        sound.newGameStart = new AudioClip { name = "new game start" };
        global.AddComponent<GlobalUtility>().soundManager = sound;
        global.AddComponent<AdsManager>().UNITY_ANDROID_GAME_ID = "1234567";

        FBManager fb = Make("FBManager", null).AddComponent<FBManager>();

        GameObject camera = Make("Main Camera", null);
        camera.AddComponent<Camera>();
        StartMainCamera smc = camera.AddComponent<StartMainCamera>();

        Transform canvas = Make("Canvas", null).transform;
        smc.loginPanel = Make("Login Panel", canvas);
        smc.profilePanel = Make("Profile Panel", canvas);
        Transform profile = smc.profilePanel.transform;
        MakeButton("FB Login", profile, fb.LoginWithFacebbok);
        // Logout starts hidden.
        MakeButton("FB Logout", profile, fb.LogoutFromFacebook).SetActive(false);
        MakeText("Login FB Text", profile, "Log in to play with friends");
        smc.nameText = MakeText("Name", profile);
        smc.coinTexts.Add(MakeText("Coins", profile));
        smc.flagImage = MakeImage("Flag", profile);
        smc.dpImage = MakeImage("DP", profile);
        // The ads are shown by the AdsManager that is kept across scenes.
        MakeButton("Rewarded Ad", canvas, () => GlobalUtility.Instance.GetComponent<AdsManager>().ShowRewardedAd());
        MakeButton("Interstitial Ad", canvas, () => GlobalUtility.Instance.GetComponent<AdsManager>().ShowInterstitialAd());
    }

    static void BuildSnakeLadderStart()
    {
        GameObject camera = Make("Main Camera", null);
        camera.AddComponent<Camera>();
        SL_StartMainCamera smc = camera.AddComponent<SL_StartMainCamera>();
        Transform canvas = Make("Canvas", null).transform;
        smc.coinTexts.Add(MakeText("Coins", canvas));
        MakeButton("Rewarded Ad", canvas, () => GlobalUtility.Instance.GetComponent<AdsManager>().ShowRewardedAd());
    }

    static void BuildGame()
    {
        Transform canvas = Make("Canvas", null).transform;
        GameObject back = MakeImage("Back", canvas, "back").gameObject;
        GameObject bottomBack = MakeImage("Bottom Back", canvas, "back").gameObject;
        bottomBack.SetActive(false);

        Transform board = Make("Board", canvas).transform;
        Transform places = Make("Places", board).transform;
        // Places are named 1 to 76, and LM_Global sorts them by parsing the names, so the names
        // must stay whole numbers.
        for (int i = 1; i <= 76; i++) Make(i.ToString(), places);
        foreach (string color in colors)
        {
            // The "<colour> Place" name is what StartFadingHome matches a turn against.
            Transform place = MakeImage(color + " Place", board, color + " home").transform;
            MakeImage("Quit", place, "quit");
            MakeText("Player Name", place);
        }

        Dictionary<string, Sprite> pieceArt = new Dictionary<string, Sprite>();
        Transform pieces = Make("Pieces", canvas).transform;
        foreach (string color in colors)
        {
            // One sprite per colour, shared by that colour's four pieces and handed to the turn
            // manager.
            pieceArt[color] = Art(color + " Piece");
            Transform colorPieces = Make(color + " Pieces", pieces).transform;
            for (int i = 1; i <= 4; i++)
            {
                Image piece = MakeImage(color + " Piece " + i, colorPieces);
                piece.sprite = pieceArt[color];
                // Pieces sit at x 40, 80, 120 and 160; PieceScript records this position as its
                // home place.
                piece.transform.localPosition = new Vector3(i * 40, 0, 0);
                piece.gameObject.AddComponent<PieceScript>();
            }
        }

        Sprite[] faces = new Sprite[6];
        // Face i holds the art for i + 1, because Dice picks the face by the value minus one.
        for (int i = 0; i < 6; i++) faces[i] = Art("dice " + (i + 1));
        foreach (string panelName in new[] { "Turn", "Online Turn", "2 Player Computer Turn", "2 Player Online Turn" })
        {
            Transform panel = Make(panelName, canvas).transform;
            foreach (string color in colors)
            {
                GameObject turn = Make(color + " Turn", panel);
                Dice dice = turn.AddComponent<Dice>();
                dice.allDiceImage = faces;
                // Tapping the seat rolls its dice.
                turn.AddComponent<Button>().onClick.AddListener(dice.DiceClicked);
                MakeImage("arrow", turn.transform, "arrow");
                MakeImage("dice", turn.transform, "dice 6");
                MakeImage("Timer On DP", turn.transform, "timer").gameObject.SetActive(false);
                MakeImage("DP", turn.transform);
                MakeText("Country", turn.transform);
                MakeImage("Flag", turn.transform);
                MakeText("message", turn.transform, "CLAIMED");
            }
            if (panelName.StartsWith("2 Player"))
            {
                Transform bg = Make("BG", panel).transform;
                foreach (string name in new[] { "You", "Computer", "Your Country", "Computer Country" }) MakeText(name, bg);
                foreach (string name in new[] { "Your Piece", "Computer Piece", "Your DP", "Computer DP", "Your Flag", "Computer Flag" }) MakeImage(name, bg);
                MakeImage("Timer On Your DP", bg, "timer").gameObject.SetActive(false);
                MakeImage("Timer On Computer DP", bg, "timer").gameObject.SetActive(false);
            }
        }

        GameObject gameComplete = Make("Game Complete", canvas);
        for (int i = 1; i <= 4; i++)
        {
            Transform winner = Make("Winner " + i, gameComplete.transform).transform;
            MakeText("Name", winner);
            MakeImage("Piece", winner);
        }
        // Hidden until PieceScript.GameOver shows it; PieceScript fills in the winners' names,
        // which start empty.
        gameComplete.SetActive(false);

        // Last, so that the pieces have woken before the game controller sets up the game.
        LM_TurnManager turnManager = Make("Game Controller", null).AddComponent<LM_TurnManager>();
        turnManager.bluePiece = pieceArt["Blue"];
        turnManager.redPiece = pieceArt["Red"];
        turnManager.greenPiece = pieceArt["Green"];
        turnManager.yellowPiece = pieceArt["Yellow"];
        turnManager.backBtn = back;
        turnManager.bottomBackBtn = bottomBack;
        // Only the pictures and flags of the Online Turn seats are listed for clearing when a
        // player quits.
        Transform onlineTurn = canvas.Find("Online Turn");
        foreach (string color in colors)
        {
            Transform seat = onlineTurn.Find(color + " Turn");
            turnManager.imagesToDeleteOnQuit.Add(new ImagesToDeleteOnQuit { name = color, allImages = new List<Image> { seat.Find("DP").GetComponent<Image>(), seat.Find("Flag").GetComponent<Image>() } });
        }
    }
}
