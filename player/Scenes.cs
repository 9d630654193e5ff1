// The player's scene table. Scenes are not Unity files here: each entry builds its objects in code, in the order
// the scene lists them, and fills the stage's public fields by reflection with one child object per field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Counts the buttons placed in the current scene. Build resets it, and Make turns each new
    /// value into its own grid spot.
    /// </summary>
    static int slot;
    /// <summary>
    /// The current scene's MiddleCenter. It is the parent of the stage's generated children and the
    /// origin of the button grid.
    /// </summary>
    static Transform anchor;

    public static void Build(string name)
    {
        // Set before anything is placed, because MiddleCenter and every button spot are computed
        // from Screen size. Three scenes are portrait (720x1280); all others are landscape
        // (1280x720).
        bool portrait = name == "TitleStage" || name == "GamebitStage" || name == "LotteryStage";
        Screen.width = portrait ? 720 : 1280;
        Screen.height = portrait ? 1280 : 720;
        slot = 0;
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<tk2dCamera>();
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject middle = new GameObject("MiddleCenter");
        // The screen centre, e.g. (640, 360) in landscape.
        middle.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        middle.AddComponent<tk2dCameraAnchor>();
        anchor = middle.transform;
        // Made only when GameObject.Find sees no FadePlane already, so one left from an earlier
        // scene is not duplicated.
        if (GameObject.Find("FadePlane") == null)
        {
            GameObject fade = Make("FadePlane", typeof(UIBase), null, false);
            fade.AddComponent<FadePlane>();
        }
        switch (name)
        {
            case "Logo":
                GameObject logo = new GameObject("Logo");
                // The logo starts grey and fully transparent.
                logo.AddComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0);
                new GameObject("LogoScene").AddComponent<LogoScene>().Logo = logo.GetComponent<GUITexture>();
                break;
            case "BigDiceTitle":
                BigDiceTitleStage title = Stage<BigDiceTitleStage>();
                // The loading overlay starts hidden; the title shows it only while loading.
                foreach (UIBase piece in new[] { title.LoadText, title.LoadingUI, title.LoadingUI_Bot }) piece.hide();
                Listeners();
                break;
            case "BigDiceTutorial":
                Stage<BigDiceTutorialStage>();
                break;
            case "BigDicePromotion":
                BigDicePromoton promo = Stage<BigDicePromoton>();
                // All three promotion panels start inactive.
                foreach (GameObject panel in new[] { promo.UpgradePromo, promo.HighscorePromo, promo.CashplayPromo }) panel.SetActive(false);
                Listeners();
                break;
            case "BigDiceStageTwo":
                BigDiceStage big = Stage<BigDiceStage>();
                // Two DiceSet buttons of five dice each, for players 1 and 2.
                for (int i = 1; i <= 2; i++) big.DiceSets.Add(Hand("DiceSet" + i, typeof(DiceSet), 5, i).GetComponent<DiceSet>());
                foreach (string part in new[] { "How2Play", "ModeText", "Touch2Play" }) Make(part, typeof(UIBase), big.StartBtn.transform, false);
                // The buttons are moved under PauseBtnSet before it is deactivated, so hiding the
                // set hides all three.
                foreach (UIButton b in new[] { big.ResumeBtn, big.RestartBtn, big.quitButton }) b.transform.parent = big.PauseBtnSet.transform;
                big.PauseBtnSet.SetActive(false);
                // The answer and result pieces start hidden; the stage fades them in.
                foreach (UIBase piece in new[] { big.RightWrongUI, big.MessageUI, big.ResultTitle, big.ResultFlash1, big.ResultFlash2, big.ResultText_Score, big.ResultText_Best }) piece.hide();
                for (int i = 0; i < 3; i++) big.TutorialCollections.Add(Make("Collection" + i, typeof(tk2dSpriteCollectionData), null, false).GetComponent<tk2dSpriteCollectionData>());
                Listeners();
                break;
            case "ArcadeTitle":
            case "PadTitle":
                // Both names use the same stage type; only Pad differs.
                Stage<ArcadeTitleStage>().Pad = name == "PadTitle";
                break;
            case "TitleStage":
                Stage<TitleStage>();
                break;
            case "LotteryStage":
                LotteryStage lottery = Stage<LotteryStage>();
                // Three dice for player 0, one isStop flag per die, and one prize panel per die
                // whose text follows the same order.
                for (int i = 1; i <= 3; i++)
                {
                    lottery.Dices.Add(Die("Dice" + i, anchor, 0));
                    lottery.isStop.Add(false);
                    UIBase prize = Make("PrizeInfo" + i, typeof(UIBase), anchor, false).GetComponent<UIBase>();
                    Make("Text", typeof(tk2dTextMesh), prize.transform, false).GetComponent<tk2dTextMesh>().text = new[] { "100 Chips", "500 Chips", "Special Prize" }[i - 1];
                    lottery.PrizeInfos.Add(prize);
                }
                break;
            case "JoystickDetect":
                Stage<JoystickDetect>();
                break;
            case "NewBehaviourScript":
                Stage<NewBehaviourScript>();
                break;
            case "SampleInfo":
                Stage<SampleInfo>();
                break;
            default:
                // Handles GamebitStage, ArcadeGameBitStage, PadGameBitStage and any name not
                // listed above.
                Table(name);
                break;
        }
    }

    // The ad and cash-play listeners, kept across scenes by their own code.
    static void Listeners()
    {
        new GameObject("AdmobAdListener").AddComponent<AdmobAdListener>();
        new GameObject("AppleIAdListener").AddComponent<AppleIAdListener>();
        new GameObject("XplodeManager").AddComponent<XplodeManager>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        // The other four are created on every call; only the adapter is checked for an existing
        // one.
        if (GameObject.Find("CashplayAdapter") == null) new GameObject("CashplayAdapter").AddComponent<CashplayAdapter>();
    }

    /// <summary>
    /// The dice table: the stage object "Stage", its seats (two, or four in the arcade and pad scenes) with five dice,
    /// the chip prefab, and the two bonus mini games. Each seat is its own touch area and join button.
    /// </summary>
    static void Table(string name)
    {
        // True for every name except GamebitStage, so PadGameBitStage is an arcade table too.
        bool arcade = name != "GamebitStage";
        GamebitStage stage = Stage<GamebitStage>();
        stage.gameObject.name = "Stage";
        stage.PadVersion = name == "PadGameBitStage";
        GameObject chip = Make("Chip", typeof(UIBase), null, false);
        chip.tag = "Chips";
        chip.AddComponent<BoxCollider>();
        chip.AddComponent<Rigidbody>();
        chip.AddComponent<ChipController>();
        // The chip is made into a prefab: tagged, given a collider and a rigidbody, and then kept
        // out of the scene for instantiation only.
        Engine.MakeAsset(chip);
        for (int i = 1; i <= (arcade ? 4 : 2); i++)
        {
            GameObject seat = Hand((arcade ? "PlayZone_P" : "Player") + i, typeof(GamebitPlayer), 5, i);
            // Arcade seats sit in the four quadrants: P1 (320,540), P2 (960,540), P3 (320,180), P4
            // (960,180). The two-seat table puts Player1 at (360,300) and Player2 at (360,900).
            seat.transform.position = arcade ? new Vector3(i % 2 == 1 ? 320 : 960, i <= 2 ? 540 : 180, 0) : new Vector3(360, i == 1 ? 300 : 900, 0);
            GamebitPlayer player = seat.GetComponent<GamebitPlayer>();
            for (int d = 0; d < 5; d++)
            {
                // The five dice are spaced 55 apart from -110 to 110, 60 below the seat. Each
                // arrow is a sibling of its die, so the same local position puts it on the die.
                player.playerDice[d].transform.localPosition = new Vector3(-110 + 55 * d, -60, 0);
                player.playerDice[d].pickArrow.transform.localPosition = new Vector3(-110 + 55 * d, -60, 0);
            }
            player.touchDetectArea = seat.GetComponent<UIButton>();
            player.chipUI = chip;
            // Runs after touchDetectArea and chipUI are set, because Fill only fills fields that
            // are still null.
            Fill(player, seat.transform, 1);
            stage.players.Add(player);
            // Only arcade seats act as join buttons.
            if (arcade) stage.JoinButton.Add(player.touchDetectArea);
        }
        foreach (MiniGameBase game in new MiniGameBase[] { MiniGame<MiniGame_Slot>(), MiniGame<MiniGame_HighLow>() })
        {
            game.GS = stage;
            stage.MiniGames.Add(game);
        }
        Listeners();
    }

    static T MiniGame<T>() where T : MiniGameBase
    {
        // Each mini game hangs under the anchor, with its PrizeIcon turned into a prefab.
        T game = Make(typeof(T).Name, typeof(T), anchor, false).GetComponent<T>();
        game.PrizeIcon = Make("PrizeIcon", typeof(UIBase), null, false).GetComponent<UIBase>();
        Engine.MakeAsset(game.PrizeIcon.gameObject);
        Fill(game, game.transform, 1);
        for (int i = 1; i <= 3; i++) game.Dices.Add(Die("Dice" + i, game.transform, 0));
        MiniGame_HighLow highLow = game as MiniGame_HighLow;
        if (highLow != null)
        {
            // Sizes the HighLow lists for three dice and for leftTwoDiceNum's two entries.
            highLow.isStop.AddRange(new[] { false, false, false });
            highLow.leftTwoDiceNum.AddRange(new[] { 0, 0 });
        }
        // Every child, including the dice, arrows and generated pieces, starts inactive, while the
        // mini game object itself stays active.
        for (int i = 0; i < game.transform.childCount; i++) game.transform.GetChild(i).gameObject.SetActive(false);
        return game;
    }

    static UIDice Die(string name, Transform parent, int player)
    {
        // A die is a button, so it takes a collider and the next grid spot.
        UIDice die = Make(name, typeof(UIDice), parent, true).GetComponent<UIDice>();
        die.PlayerNumber = player;
        // Beside the die, not under it: the die's fades reach every sprite under it.
        die.pickArrow = Make(name + "Arrow", typeof(UIBase), parent, false).GetComponent<UIBase>();
        // The arrow starts at the die's world position.
        die.pickArrow.transform.position = die.transform.position;
        return die;
    }

    /// <summary>A button holding count dice, each with its pick arrow.</summary>
    static GameObject Hand(string name, Type type, int count, int player)
    {
        // When type derives from UIButton, it serves as the button itself; otherwise a plain
        // UIButton is made and type is added beside it.
        GameObject hand = Make(name, typeof(UIButton).IsAssignableFrom(type) ? type : typeof(UIButton), anchor, true);
        if (hand.GetComponent(type) == null) hand.AddComponent(type);
        List<UIDice> dice = new List<UIDice>();
        for (int i = 1; i <= count; i++) dice.Add(Die("Dice" + i, hand.transform, player));
        DiceSet set = hand.GetComponent<DiceSet>();
        // The same dice list goes to whichever of DiceSet or GamebitPlayer the object carries.
        if (set != null) set.playerDice = dice;
        GamebitPlayer seat = hand.GetComponent<GamebitPlayer>();
        if (seat != null) seat.playerDice = dice;
        return hand;
    }

    static T Stage<T>() where T : MonoBehaviour
    {
        T stage = new GameObject(typeof(T).Name).AddComponent<T>();
        StageBase stageBase = stage as StageBase;
        // A stage deriving from StageBase gets a SoundManager prefab with an AudioSource and a
        // child VolumeSource.
        if (stageBase != null)
        {
            GameObject sound = new GameObject("SoundManager");
            sound.AddComponent<AudioSource>();
            sound.AddComponent<SoundSystem>();
            Make("VolumeSource", typeof(AudioSource), sound.transform, false);
            Engine.MakeAsset(sound);
            stageBase.SoundSysPrefab = sound;
        }
        Fill(stage, anchor, 0);
        return stage;
    }

    /// <summary>One child object per empty public field: UI pieces get a sprite, a text mesh and (buttons) a collider.</summary>
    static void Fill(object target, Transform parent, int depth)
    {
        // Walks from the concrete type up to, but not including, MonoBehaviour. DeclaredOnly makes
        // each field come up once, at the class that declares it.
        for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                // Lists are created at any depth. An empty AudioClip list gets five named clips,
                // e.g. a field Hits gets Hits0 to Hits4.
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (v == null) f.SetValue(target, v = Activator.CreateInstance(ft));
                    // Sound lists long enough for the indexes the code uses.
                    if (ft == typeof(List<AudioClip>) && ((IList)v).Count == 0)
                        for (int i = 0; i < 5; i++) ((IList)v).Add(new AudioClip { name = f.Name + i });
                }
                else if (v != null || depth > 2) continue;
                else if (ft == typeof(AudioClip)) f.SetValue(target, new AudioClip { name = f.Name });
                else if (ft == typeof(GameObject)) f.SetValue(target, Make(f.Name, null, parent, false));
                else if (ft == typeof(Transform)) f.SetValue(target, Make(f.Name, null, parent, false).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && !typeof(StageBase).IsAssignableFrom(ft)
                    && !typeof(GamebitPlayer).IsAssignableFrom(ft) && !typeof(MiniGameBase).IsAssignableFrom(ft))
                {
                    GameObject go = Make(f.Name, ft, parent, typeof(UIButton).IsAssignableFrom(ft));
                    f.SetValue(target, go.GetComponent(ft));
                    // Only UIBase pieces get their own fields filled in turn.
                    if (typeof(UIBase).IsAssignableFrom(ft)) Fill(go.GetComponent(ft), go.transform, depth + 1);
                }
            }
        }
    }

    /// <summary>An object under parent; UI pieces get a sprite and a text mesh, buttons a collider at a spot of their own.</summary>
    public static GameObject Make(string name, Type component, Transform parent, bool button)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        // The && binds first, so a tk2dSprite is added for UIBase-derived components and for
        // tk2dSprite itself.
        if (component != null && component != typeof(tk2dSprite) && typeof(UIBase).IsAssignableFrom(component) || component == typeof(tk2dSprite))
            go.AddComponent<tk2dSprite>();
        if (component != null && typeof(UIBase).IsAssignableFrom(component) && component != typeof(tk2dTextMesh))
            go.AddComponent<tk2dTextMesh>();
        // The requested component comes last and is skipped when the steps above already added it.
        if (component != null && go.GetComponent(component) == null) go.AddComponent(component);
        if (button)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(50, 50, 10);
            int k = slot++;
            // Buttons fill a grid of 12 per row, 55 apart, starting 302 left of the anchor and 40
            // below the top. For example, k = 13 in landscape gives column 1, row 1: x = 640 - 302
            // + 55 = 393, y = 360 + 320 - 55 = 625.
            go.transform.position = new Vector3(anchor.position.x - 302 + 55 * (k % 12), anchor.position.y + (Screen.height / 2f - 40) - 55 * (k / 12), 0);
        }
        return go;
    }
}
