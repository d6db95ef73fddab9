// Stand-in for the Unity scene and prefabs that the game's scripts were made for: builds, in code,
// only the objects the scripts look up, with blank placeholder art and sound, and the animator
// clips whose events drive the panels, the water flow, the robot, the stars and the effects.
// Used by the start and by the tests. It is not a Unity scene; see README.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each Build helper adds its objects as the next children of the canvas, so the order of the calls
/// in Build sets the stacking: Player.Show reads the canvas from its last child down, and
/// Player.IsCovered lets a later sibling's active "mask" hide earlier ones.
/// </summary>
public static class SceneBuilder
{
    // Placeholder clip timings, in seconds.
    private const float Step = 0.2f;

    /// <summary>Builds the scene in a fresh world and returns the canvas.</summary>
    public static Transform Build()
    {
        // Resetting comes before any object is made, so objects from an earlier Build in the same
        // process, as in the tests, are not found beside the new ones.
        World.Reset();
        Transform canvas = new GameObject("Canvas").transform;
        canvas.gameObject.AddComponent<MyGameManager>();
        // The clips below only name methods; their events reach AnimatorEventInvalid on the same
        // object as the animator.
        canvas.gameObject.AddComponent<AnimatorEventInvalid>();
        Animator canvasAnim = canvas.gameObject.AddComponent<Animator>();
        foreach (string panel in new[] { "MainUIPanel", "SecondPagePanel", "FixedLevelPanel", "DailyChallengePanel", "BattleUIPanel", "WaterPumpGamePanel", "ScoreUIPanel", "ConfigUIPanel", "NewBieGuidePanel" })
        {
            // One clip per panel, named by the panel: at 0.2 s the panel is moved back to its
            // place, and at 0.4 s its animation is reset, in that order.
            canvasAnim.AddClip(panel, Event("MoveNoAnimPanelBack2Place", Step), Event("ResetPanelAnim", 2 * Step));
        }
        canvasAnim.AddClip("CameraShake", Event("ResetMainShake", 2 * Step));

        // The templates sit outside the canvas and stay inactive, so they are never on screen and
        // never found by a canvas path.
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        // The pump prefabs come first because both the generator panel and the game panel take the
        // same array.
        GameObject[] pumpPrefabs = BuildPumpPrefabs(prefabs);

        BuildDeveloperPanels(canvas, pumpPrefabs);
        BuildAudio(canvas);
        BuildMainUIPanel(canvas);
        BuildSecondPagePanel(canvas);
        BuildFixedLevelPanel(canvas, prefabs);
        BuildDailyChallengePanel(canvas);
        BuildBattleUIPanel(canvas);
        // The board panel goes after the battle panel and before the score, config and guide
        // panels, so those three are drawn above it.
        Transform game = Panel(canvas, "WaterPumpGamePanel");
        game.gameObject.AddComponent<WaterPumpGamePanelManager>().m_PumpPrefabs = pumpPrefabs;
        // PumpPanel is skipped by Player.Describe; Player.Board prints the pumps instead.
        Make(game, "PumpPanel").gameObject.AddComponent<GridLayoutGroup>();
        // A hidden "mask" covers nothing; once shown, it covers the panels beneath it.
        Image(game, "mask", false);
        BuildScoreUIPanel(canvas);
        BuildConfigUIPanel(canvas);
        Transform guide = Panel(canvas, "NewBieGuidePanel");
        guide.gameObject.AddComponent<NewBieGuidePanelManager>();
        // The guide's mask is active from the start, so an open guide covers every panel below it;
        // myClickImg comes after the mask and so stays tappable.
        Image(guide, "mask");
        Image(guide, "myClickImg");
        Image(guide, "myClickImg/myClickTargetImg");
        Image(guide, "myClickImg/Finger");
        return canvas;
    }

    /// <summary>
    /// These controls sit directly under the canvas and stay active, below every panel built after
    /// them.
    /// </summary>
    private static void BuildDeveloperPanels(Transform canvas, GameObject[] pumpPrefabs)
    {
        Transform selfGen = Make(canvas, "SelfGenUI");
        SelfGenUIManager selfGenManager = selfGen.gameObject.AddComponent<SelfGenUIManager>();
        selfGenManager.m_emptyIF = Make(selfGen, "emptyInputField").gameObject.AddComponent<InputField>();
        selfGenManager.m_selfGen = Button(selfGen, "selfGenButton");
        selfGenManager.m_selfBack = Button(selfGen, "selfBackButton");
        selfGenManager.m_howManyPipes = Text(selfGen, "howManyPipesText");
        selfGenManager.m_selfClearExtra = Button(selfGen, "clearExtraButton");
        selfGenManager.m_self4PipesTips = Button(selfGen, "fourPipesTipsButton");
        // Bound in the scene as Unity's inspector binds a button to a public method.
        Button(selfGen, "nextSolutionButton").onClick.AddListener(() => Singleton<WaterPumpGamePanelManager>.Instance.GetNextEndWinPath());

        Transform autoRun = Panel(canvas, "AutoRun");
        // The generator panel starts hidden, and only the "generate" start turns it on; its
        // PumpPanel has no grid layout, unlike the game's.
        autoRun.gameObject.AddComponent<AutoRunManager>().m_PumpPrefabs = pumpPrefabs;
        Make(autoRun, "PumpPanel");
    }

    private static void BuildAudio(Transform canvas)
    {
        Transform audio = Make(canvas, "MyAudio");
        // Player.Show leaves out any canvas child with an AudioSource, so this object is never
        // listed as a panel.
        audio.gameObject.AddComponent<AudioSource>();
        Make(audio, "Bg").gameObject.AddComponent<AudioSource>();
        Make(audio, "audioPanel").gameObject.AddComponent<AudioSource>();
        MyAudioManager manager = audio.gameObject.AddComponent<MyAudioManager>();
        // One placeholder clip per AudioType value, in the order Enum.GetValues gives, named by
        // the value.
        foreach (AudioType type in Enum.GetValues(typeof(AudioType)))
        {
            manager.m_mp3s.Add(new AudioClip { name = type.ToString() });
        }
    }

    private static void BuildMainUIPanel(Transform canvas)
    {
        Transform main = Panel(canvas, "MainUIPanel");
        MainUIPanelManager manager = main.gameObject.AddComponent<MainUIPanelManager>();
        foreach (string name in new[] { "FixLevelButton", "DailyChallengeButton", "RateButton", "AdButton", "NewAdButton", "musicButton", "volumnButton" })
        {
            Button(main, name);
        }
        // Each list holds the on sprite at index 0 and the off sprite at index 1.
        manager._musicImage = new System.Collections.Generic.List<Sprite> { new Sprite { name = "music on" }, new Sprite { name = "music off" } };
        manager._volumnImage = new System.Collections.Generic.List<Sprite> { new Sprite { name = "sound on" }, new Sprite { name = "sound off" } };
    }

    private static void BuildSecondPagePanel(Transform canvas)
    {
        // SecondPagePanel is not one of Player's full-screen panels, and Show prints it even when
        // a full-screen panel lies above it.
        Transform page = Panel(canvas, "SecondPagePanel");
        page.gameObject.AddComponent<SecondPagePanelManager>();
        Button(page, "back_Button");
        Button(page, "addCoin_Button");
        Text(page, "CoinTxt");
        Image(page, "newBieGuideImage");
    }

    private static void BuildFixedLevelPanel(Transform canvas, Transform prefabs)
    {
        Transform panel = Panel(canvas, "FixedLevelPanel");
        FixedLevelPanelManager manager = panel.gameObject.AddComponent<FixedLevelPanelManager>();
        Make(panel, "Scroll View/Viewport/Content");
        // The item is a template: FixedLevelPanelManager.FindView copies it once per level into
        // Content, and Init then finds name_Txt, image_N/starN, lock and bg_Image in each copy.
        Transform item = Make(prefabs, "LevelItem");
        Image(item, "bg_Image");
        Text(item, "name_Txt");
        Stars(item);
        Image(item, "lock");
        manager.m_levelItemPrefab = item.gameObject;
    }

    private static void BuildDailyChallengePanel(Transform canvas)
    {
        Transform panel = Panel(canvas, "DailyChallengePanel");
        panel.gameObject.AddComponent<DailyChallengePanelManager>();
        for (int i = 1; i <= 5; i++)
        {
            // There are exactly five fixed items, Challenge1 to Challenge5, each built like the
            // level item plus a checkmark, a reward text, a mask and a lock, all of the extras
            // hidden but the text.
            Transform item = Make(panel, "Scroll View/Viewport/Content/Challenge" + i);
            Image(item, "bg_Image");
            Text(item, "name_Txt");
            Stars(item);
            Image(item, "checkmark_Image", false);
            Text(item, "reward_Txt");
            Image(item, "mask", false);
            Image(item, "lock", false);
        }
    }

    private static void BuildBattleUIPanel(Transform canvas)
    {
        Transform battle = Panel(canvas, "BattleUIPanel");
        BattleUIPanelManager manager = battle.gameObject.AddComponent<BattleUIPanelManager>();
        // Two backgrounds, the "4x6" one at index 0.
        manager.m_bgSprites.Add(new Sprite { name = "4x6 background" });
        manager.m_bgSprites.Add(new Sprite { name = "background" });
        Image(battle, "bgImage");
        Text(battle, "topPanel/WhichLevelText");
        Image(battle, "topPanel/score_liquid");
        for (int i = 1; i <= 3; i++)
        {
            Image(battle, "topPanel/image_" + i + "/star" + i);
        }
        Button(battle, "bottomPanel/Jump2NextButton");
        Button(battle, "bottomPanel/clearNoUsePump");
        Button(battle, "bottomPanel/tips4Pumps");
        // Developer controls that no script listens to stay hidden.
        Button(battle, "bottomPanel/Jump2ForeButton ").gameObject.SetActive(false);
        Make(battle, "bottomPanel/JumpInputField", false).gameObject.AddComponent<InputField>();
        Button(battle, "bottomPanel/Jump2Button").gameObject.SetActive(false);
        Text(battle, "bottomPanel/howManySolutionTxt").gameObject.SetActive(false);
        Text(battle, "bottomPanel/whichSolutionTxt ").gameObject.SetActive(false);
        Button(battle, "bottomPanel/RecordButton").gameObject.SetActive(false);
        Make(battle, "bottomPanel/whichHardInputField", false).gameObject.AddComponent<InputField>();
    }

    private static void BuildScoreUIPanel(Transform canvas)
    {
        Transform score = Panel(canvas, "ScoreUIPanel");
        score.gameObject.AddComponent<ScoreUIPanelManager>();
        score.gameObject.AddComponent<AnimatorEventInvalid>();
        // One clip plays the score sequence: stars at 0.2 s, fireworks at 0.4 s, reset at 0.6 s.
        score.gameObject.AddComponent<Animator>().AddClip("ScoreUIPanel", Event("PlayScorePanelStars", Step), Event("SetFireWorkScore", 2 * Step), Event("ResetScoreUIPanel", 3 * Step));
        Button(score, "ReplyBtn");
        Button(score, "NextBtn");
        for (int i = 1; i <= 3; i++)
        {
            Image(score, "star" + i, false);
            Image(score, "star" + i + "/StarLighting", false);
        }
        Image(score, "Image");
        // The firework effect starts hidden and has its own clip, whose single event fires 0.2 s
        // after it starts.
        Transform firework = Image(score, "Image/Effect_Win", false).transform;
        firework.gameObject.AddComponent<AnimatorEventInvalid>();
        firework.gameObject.AddComponent<Animator>().AddClip("firework", Event("RetSetFireWorkScore", Step));
        Button(score, "Image/closeButton");
        // The mask is the score panel's last child, so while shown it covers all of the panel's
        // buttons and stars and the panels under it.
        Image(score, "mask", false);
    }

    private static void BuildConfigUIPanel(Transform canvas)
    {
        Transform config = Panel(canvas, "ConfigUIPanel");
        config.gameObject.AddComponent<ConfigUIPanelManager>();
        Make(config, "VolumnPanel");
        for (int i = 1; i <= 5; i++)
        {
            // Five star toggles, one per rating from 1 to 5.
            Make(config, "RatePanel/starsPanel/ToggleStar" + i).gameObject.AddComponent<Toggle>();
        }
        Button(config, "AdPanel/adButton");
        Button(config, "DailyPassPanel/goButton");
        Text(config, "CoinGainPanel/howManyCoinsText");
        Button(config, "Image/closeButton");
    }

    /// <summary>
    /// Prefab n is the piece of PumpType n - 1 (7 a blank tile): a root Image with its Pump, and
    /// below it the water channels, each with its flow clip and its hidden effects.
    /// </summary>
    private static GameObject[] BuildPumpPrefabs(Transform prefabs)
    {
        // Seven entries: the five pipes and faucet at 0 to 4, the outlet at 5 and the blank tile
        // at 6.
        GameObject[] pumps = new GameObject[7];
        pumps[0] = Pump<SingleLinePump>(prefabs, "straightBroke", "11");
        // The double pieces get two channels, water1 and water2, each with its own flow clip.
        pumps[1] = Pump<DoubleLinePump>(prefabs, "straightBroke", "211", "222");
        pumps[2] = Pump<SingleCurvePump>(prefabs, "curveBroke", "31");
        pumps[3] = Pump<DoubleCurvePump>(prefabs, "curveBroke", "411", "422");
        // The faucet has a flow clip but no broken effects, since broke is null; the outlet has no
        // channel at all.
        pumps[4] = Pump<StartPointPump>(prefabs, null, "51");
        GameObject end = Pump<EndPointPump>(prefabs, null);
        // The outlet's robot starts hidden; its win clip ends at 0.4 s.
        Transform robot = Image(end.transform, "robot", false).transform;
        robot.gameObject.AddComponent<AnimatorEventInvalid>();
        robot.gameObject.AddComponent<Animator>().AddClip("win", Event("EndWinRobotAnim", 2 * Step));
        pumps[5] = end;
        pumps[6] = Image(prefabs, "BlankTile").gameObject;
        return pumps;
    }

    private static GameObject Pump<T>(Transform prefabs, string broke, params string[] channelClips) where T : WaterPump.Pump
    {
        // The object is named after the pump class, e.g. "SingleCurvePump", and the Image comes
        // before the Pump component is added.
        GameObject pump = Image(prefabs, typeof(T).Name).gameObject;
        pump.AddComponent<T>();
        for (int i = 0; i < channelClips.Length; i++)
        {
            // Channels are named water1, water2 and so on, and each takes its flow clip from
            // channelClips in the same order.
            Transform channel = Image(pump.transform, "water" + (i + 1)).transform;
            channel.gameObject.AddComponent<AnimatorEventInvalid>();
            // Each flow clip fires one event at 0.2 s, once the flow has run.
            channel.gameObject.AddComponent<Animator>().AddClip(channelClips[i], Event("SetFuncAfterAnimStop", Step));
            if (broke != null)
            {
                // The explode clip, named by broke, fires one event halfway through, at 0.1 s, and
                // ends the effect at 0.2 s.
                Effect(channel, "explode", EffectType.Explode).AddClip(broke, Event("MidDeplayParent", Step / 2), Event("EndExplodeEffect", Step));
                // Only the first channel of a piece gets the electric effect.
                if (i == 0)
                {
                    Effect(channel, "electric", EffectType.Electric).AddClip("electric", Event("CompleteCommonLightingAnim", Step));
                }
                // The lightning effect gets an animator but no clip.
                Effect(channel, "lightning", EffectType.Lightning);
            }
        }
        return pump;
    }

    private static Animator Effect(Transform channel, string name, EffectType type)
    {
        // Effects start hidden; the event receiver is tagged with the effect type before the
        // animator is added.
        GameObject effect = Image(channel, name, false).gameObject;
        effect.AddComponent<AnimatorEventInvalid>().m_effType = type;
        return effect.AddComponent<Animator>();
    }

    private static AnimationEvent Event(string functionName, float time)
    {
        return new AnimationEvent { functionName = functionName, time = time };
    }

    private static void Stars(Transform item)
    {
        for (int i = 1; i <= 3; i++)
        {
            Image(item, "image_" + i);
            Image(item, "image_" + i + "/star" + i, false);
        }
    }

    /// <summary>A panel of the canvas: hidden until the panel stack shows it.</summary>
    private static Transform Panel(Transform canvas, string name)
    {
        return Make(canvas, name, false);
    }

    /// <summary>Finds or makes each object of the path below the parent.</summary>
    private static Transform Make(Transform parent, string path, bool active = true)
    {
        Transform current = parent;
        // Parts that already exist are reused, so "topPanel/WhichLevelText" and
        // "topPanel/score_liquid" share a single topPanel.
        foreach (string part in path.Split('/'))
        {
            Transform next = current.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(current);
            }
            current = next;
        }
        // Only the last object of the path is set active or inactive; any parts found or made on
        // the way keep their state.
        current.gameObject.SetActive(active);
        return current;
    }

    private static Image Image(Transform parent, string path, bool active = true)
    {
        Transform t = Make(parent, path, active);
        // An Image already on the object is reused, so building the same path twice does not add a
        // second Image.
        return t.GetComponent<Image>() ?? t.gameObject.AddComponent<Image>();
    }

    private static Button Button(Transform parent, string path)
    {
        // A button is an active Image with a Button added, and each call adds one more Button.
        return Image(parent, path).gameObject.AddComponent<Button>();
    }

    private static Text Text(Transform parent, string path)
    {
        // Texts have no Image and are always made active.
        return Make(parent, path).gameObject.AddComponent<Text>();
    }
}
