/*
 * Builds the whole playable scene in code out of primitive objects: the managers, a player rig
 * with its camera and input, a HUD canvas tree and the site's tasks. Create is the one entry
 * point, and it runs the builders in a fixed order because later steps use objects from earlier
 * ones. Every HUD builder parents to the static hud transform, the dialogue builder needs the
 * score screen, and the managers receive the player parts, popup, buttons and cursor made before
 * them. Components are wired through chained Set calls that name their fields as strings. Task,
 * AddTask, Outline, Prop and Arms are shared helpers for selectable task objects, their answer
 * keys and their animated parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The site, built of plain boxes: the managers, the player rig, the HUD and the tasks. The camera
/// looks down on Centre; the site's objects stand around it.
/// </summary>
public static partial class MainScene
{
    /// <summary>
    /// The point the camera rig starts on and aims at. It sits in the middle of the 1000 by 1000
    /// ground box, whose top face lies at y = 0 (centre -0.5, height 1).
    /// </summary>
    public static readonly Vector3 Centre = new Vector3(500, 0, 500);

    /// <summary>
    /// Root transform of all HUD elements. Create assigns it before calling any UI builder. A
    /// builder run before that assignment would pass a null parent.
    /// </summary>
    private static Transform hud;

    /// <summary>
    /// Builds the scene in dependency order. The rig and HUD come first, the managers that take
    /// references to them come next, and the site's tasks come last.
    /// </summary>
    public static void Create()
    {
        // The localization manager comes before any UI text, because the UI uses
        // underscore-prefixed keys rather than literal strings.
        Build.Object("LocalizationManager").AddComponent<LocalizationManager>();
        EventSystem events = Build.Object("EventSystem").AddComponent<EventSystem>();
        Build.Box("Ground", new Vector3(500, -0.5f, 500), new Vector3(1000, 1, 1000));

        // The controller is returned, and the movement and automatic camera come back as out
        // values, because GameManager below needs all three.
        PlayerController controller = Player(out PlayerMovement movement, out AutomaticCameraMovement automaticCamera);
        // Must run before Popup and every other HUD builder, since they all parent to hud.
        hud = Build.Ui("HUD", null, 0, 0, 0, 0).transform;
        TaskPopupMenu popup = Popup();
        SideButtons sideButtons = SideButtons();
        Progress();
        CursorController cursor = Cursor();
        TaskButtons();
        ExplodeButton explode = Explode();
        // The score screen is built before the dialogues because DialogueManager takes its
        // ScoreScreen component. ScoreManager below gets that same component.
        GameObject score = ScoreScreen();
        DialogueManager dialogues = Dialogues(score.GetComponent<ScoreScreen>(), out GameObject smallPanel);
        // The menus open over the dialogue.
        Menus();

        CarCreator cars = Traffic();
        // Each Set call returns the component it was called on, so the calls chain. A field name
        // given here must match the field name in the receiving component.
        Build.Object("GameManager").AddComponent<GameManager>().Set("playerController", controller)
            .Set("playerMovement", movement).Set("automaticCameraMovement", automaticCamera).Set("carCreator", cars);
        Build.Object("TaskManager").AddComponent<TaskManager>();
        Build.Object("UIManager").AddComponent<UIManager>().Set("eventSystem", events).Set("taskPopupMenu", popup)
            .Set("scoreScreenObj", score).Set("sideButtons", sideButtons).Set("cursorController", cursor)
            .Set("explodeButton", explode).Set("smallDialoguePanel", smallPanel);
        Build.Object("HintSystem").AddComponent<HintSystem>();
        Build.Object("TaskHistoryManager").AddComponent<TaskHistoryManager>();
        Build.Object("ScoreManager").AddComponent<ScoreManager>().Set("scoreScreen", score.GetComponent<ScoreScreen>());
        // Kept in a local because TaskOrders, at the end of Create, needs this instance once the
        // tasks exist.
        TaskOrderManager order = Build.Object("TaskOrderManager").AddComponent<TaskOrderManager>();
        GameObject dust = Build.Object("Dust");
        // Each effect object gets a particle system whose duration is 2 seconds before it is
        // passed through Host.Prefab for the pool.
        dust.AddComponent<ParticleSystem>().duration = 2f;
        GameObject clean = Build.Object("Clean");
        clean.AddComponent<ParticleSystem>().duration = 2f;
        Build.Object("ParticlePool").AddComponent<ParticlePool>().Set("_dustParticle", Host.Prefab(dust)).Set("_cleanParticle", Host.Prefab(clean));
        // The first intro dialogue holds two lines by the same speaker. Its second line is built
        // with swapCharacter set to true; every other line here keeps the default false.
        Build.Object("SceneDialogues").AddComponent<SceneDialogues>()
            .Set("gameIntroDialogues", new[]
            {
                Dialogue(Line(Character.RoosaRuuti, Mood.Normal, "_intro1a"), Line(Character.RoosaRuuti, Mood.Excited, "_intro1b", true)),
                Dialogue(Line(Character.TopiTerasvilla, Mood.Normal, "_intro2a"), Line(Character.TopiTerasvilla, Mood.Excited, "_intro2b")),
            })
            .Set("firstHalfCompleteDialogue", Dialogue(Line(Character.RoosaRuuti, Mood.Excited, "_firstHalfDone")))
            .Set("secondHalfStartDialogue", Dialogue(Line(Character.TopiTerasvilla, Mood.Excited, "_secondHalfStart")))
            .Set("secondHalfEndDialogue", Dialogue(Line(Character.RoosaRuuti, Mood.Excited, "_secondHalfEnd")))
            .Set("dragAndDropDialogue", Dialogue(Line(Character.TopiTerasvilla, Mood.Normal, "_dragAndDrop")));

        // Site tasks come after all managers and the HUD exist. TaskOrders then receives the order
        // manager created above, and Extras places its objects under the side buttons' transform.
        PreBlastTasks();
        Excavator();
        PostBlastTasks();
        Blast();
        TaskOrders(order);
        Extras(sideButtons.transform);
    }

    // The player rig: input, camera control and the main camera as its child.
    private static PlayerController Player(out PlayerMovement movement, out AutomaticCameraMovement automaticCamera)
    {
        // A 50 degree pitch with no yaw, so the camera looks down at the site from the south. The
        // same rotation is given to both camera components, so switching between them keeps the
        // view angle.
        Quaternion view = Quaternion.Euler(50, 0, 0);
        GameObject player = Build.Object("Player");
        player.transform.position = Centre;
        // The camera is a child of the player object, so the movement components move the view by
        // moving the player.
        GameObject camera = Build.Object("Main Camera", player.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        PlayerInput input = player.AddComponent<PlayerInput>();
        input.defaultActionMap = "Player";
        // The starting distance of 90 lies inside the zoom range of 10 to 100.
        movement = player.AddComponent<PlayerMovement>().Set("_distance", 90f).Set("_zoomMin", 10f).Set("_zoomMax", 100f)
            .Set("_cameraDirection", view);
        PlayerController controller = player.AddComponent<PlayerController>().Set("playerInput", input).Set("playerMovement", movement);
        automaticCamera = player.AddComponent<AutomaticCameraMovement>().Set("_cameraDirection", view).Set("_autoRot", view)
            .Set("_autoPos", Centre).Set("_autoDistance", 90f);
        // Starts disabled, which leaves the camera to the player's manual movement until something
        // enables it.
        automaticCamera.enabled = false;

        // Each call links one action in one action map to one controller handler. The map name and
        // action name must match the input actions asset.
        Bindings.Wire(input, "Player", "MousePosition", controller.OnMousePosition);
        Bindings.Wire(input, "Player", "MouseMovement", controller.OnMouseMovement);
        Bindings.Wire(input, "Player", "MouseRotateToggle", controller.OnMouseRotateToggle);
        Bindings.Wire(input, "Player", "MouseRotate", controller.OnMouseRotate);
        Bindings.Wire(input, "Player", "MouseZoom", controller.OnMouseZoom);
        Bindings.Wire(input, "Player", "Movement", controller.OnMovement);
        Bindings.Wire(input, "Player", "Sprint", controller.OnSprint);
        Bindings.Wire(input, "Player", "KeyRotate", controller.OnKeyRotate);
        Bindings.Wire(input, "Player", "MouseSelect", controller.OnMouseSelect);
        Bindings.Wire(input, "Player", "MouseDeselect", controller.OnMouseDeselect);
        // MousePosition is wired in the Player, Explosion and Dialogue maps, so the pointer
        // position keeps updating whichever of these maps is active.
        Bindings.Wire(input, "Explosion", "MousePosition", controller.OnMousePosition);
        Bindings.Wire(input, "Dialogue", "MousePosition", controller.OnMousePosition);
        Bindings.Wire(input, "Dialogue", "ContinueDialogue", controller.ContinueDialogue);
        return controller;
    }

    // The popup of the selected task: its name and three lettered answers with their marks.
    private static TaskPopupMenu Popup()
    {
        // Container for the popup of the selected task. It gets its own GraphicRaycaster so its
        // buttons can take clicks.
        GameObject popup = Build.Ui("TaskPopup", hud, 1690, 230, 0, 0);
        popup.AddComponent<GraphicRaycaster>();
        TaskPopupMenu menu = popup.AddComponent<TaskPopupMenu>();
        GameObject container = Build.Image("TaskPopupContainer", popup.transform, 0, 0, 440, 380).gameObject;
        Text taskName = Build.Text("TaskName", container.transform, 0, 150);
        TaskPopupButton[] answers = new TaskPopupButton[3];
        Text[] texts = new Text[3];
        GameObject[] checks = new GameObject[3], crosses = new GameObject[3];
        // Index 0 is the correct answer and indexes 1 and 2 are the wrong ones. The same index
        // order is used for answers, texts, checks and crosses below.
        UnityAction[] calls = { menu.ExecuteCorrect, menu.ExecuteIncorrect1, menu.ExecuteIncorrect2 };
        for (int i = 0; i < 3; i++)
        {
            // Answer rows step down 90 units from y = 70, giving y = 70, -20 and -110 inside the
            // 380-tall container.
            GameObject answer = Build.Ui("Answer" + (i + 1), container.transform, 0, 70 - i * 90, 420, 70);
            answer.AddComponent<Image>();
            Button button = answer.AddComponent<Button>();
            button.onClick.AddListener(calls[i]);
            // The letter text is the first child created under the answer, and the menu's letter
            // objects below are fetched with GetChild(0) because of that.
            Text letter = Build.Text("Answer" + (i + 1) + "Letter", answer.transform, -185, 0);
            letter.rectTransform.sizeDelta = new Vector2(40, 40);
            texts[i] = Build.Text("Answer" + (i + 1) + "Text", answer.transform, 30, 0);
            answers[i] = answer.AddComponent<TaskPopupButton>().Set("button", button).Set("letterText", letter).Set("taskText", texts[i]);
            // The check and the cross share one spot at the row's right end. Both start hidden, so
            // the menu decides which one shows.
            checks[i] = Build.Image("CheckMark" + (i + 1), answer.transform, 190, 0, 24, 24).gameObject;
            crosses[i] = Build.Image("CrossMark" + (i + 1), answer.transform, 190, 0, 24, 24).gameObject;
            checks[i].SetActive(false);
            crosses[i].SetActive(false);
        }
        // The correct answer's button and text are set singly, while the two wrong ones go in as
        // two-element arrays in the order B, C. The check and cross arrays hold all three rows.
        menu.Set("buttonContainer", container).Set("_button", answers[0]).Set("_incorrectButtons", new[] { answers[1], answers[2] })
            .Set("_taskName", taskName).Set("_correctText", texts[0]).Set("_incorrectText", new[] { texts[1], texts[2] })
            .Set("_correntCheckMarks", checks).Set("_incorrectMarks", crosses)
            .Set("aLetterObject", answers[0].transform.GetChild(0).gameObject).Set("bLetterObject", answers[1].transform.GetChild(0).gameObject)
            .Set("cLetterObject", answers[2].transform.GetChild(0).gameObject);
        // The container is hidden only after all wiring is done. The TaskPopupMenu stays active on
        // the popup object itself.
        container.SetActive(false);
        return menu;
    }

    private static SideButtons SideButtons()
    {
        GameObject side = Build.Ui("SideButtons", hud, 0, 0, 0, 0);
        side.AddComponent<GraphicRaycaster>();
        // Two 160 by 80 buttons side by side, centred at x = 100 and x = 280. The text arguments
        // are localization keys.
        Button rtvh = Build.Button("RtvhButton", side.transform, 100, 80, "_rtvhButton", 160, 80);
        Button tv = Build.Button("TvButton", side.transform, 280, 80, "_tvButton", 160, 80);
        // The TV button gets an Animator, which the SideButtons component receives as tvAnimator.
        return side.AddComponent<SideButtons>().Set("rtvhButton", rtvh).Set("tvButton", tv).Set("tvAnimator", tv.gameObject.AddComponent<Animator>());
    }

    // The progress bar with its handle prefab and the panel a handle shows.
    private static void Progress()
    {
        Image bar = Build.Image("Progressbar", hud, 960, 1030, 800, 30);
        Image fill = Build.Image("ProgressFill", bar.transform, 0, 0, 800, 30);
        // The fill starts empty, so the bar shows no progress until something raises fillAmount.
        fill.fillAmount = 0;
        // The handles' parent sits at x = -400, which is half of the bar's 800 width. This places
        // it at the bar's left end if the bar is centred on its own origin.
        GameObject handles = Build.Ui("ProgressHandles", bar.transform, -400, 0, 0, 0);
        // The handle is made with no parent and handed to the Progressbar as handleObject, a
        // template rather than a visible element of the bar.
        GameObject handle = Build.Image("Handle", null, 0, 0, 24, 36).gameObject;
        handle.AddComponent<ProgressbarHandle>().Set("animator", handle.AddComponent<Animator>());
        Host.Prefab(handle);
        bar.gameObject.AddComponent<Progressbar>().Set("handleObject", handle).Set("parentObject", handles)
            .Set("panelRectTransform", bar.rectTransform).Set("fillImage", fill);

        // Panel that lists the current task's three answers and its answer history. It stays
        // hidden until a TaskProgressPanel shows it.
        GameObject progress = Build.Ui("TaskProgress", hud, 760, 850, 0, 0);
        GameObject panel = Build.Image("TaskProgressPanel", progress.transform, 0, 0, 640, 280).gameObject;
        Text name = Build.Text("TaskProgressName", panel.transform, 0, 110);
        List<TaskProgressPanelTask> rows = new List<TaskProgressPanelTask>();
        for (int i = 0; i < 3; i++)
        {
            // The background and marks start off; an answer in the history switches them on.
            Image row = Build.Image("ProgressRow" + (i + 1), panel.transform, -40, 50 - i * 60, 520, 50);
            Image ok = Build.Image("ProgressRow" + (i + 1) + "Ok", row.transform, 240, 0, 24, 24);
            Image notOk = Build.Image("ProgressRow" + (i + 1) + "NotOk", row.transform, 240, 0, 24, 24);
            row.enabled = ok.enabled = notOk.enabled = false;
            rows.Add(row.gameObject.AddComponent<TaskProgressPanelTask>()
                .Set("letterText", Build.Text("ProgressRow" + (i + 1) + "Letter", row.transform, -230, 0))
                .Set("taskText", Build.Text("ProgressRow" + (i + 1) + "Text", row.transform, 20, 0))
                .Set("backgroundImage", row).Set("okImage", ok).Set("notOkImage", notOk));
        }
        // Holder for history entries, placed at the right side of the panel.
        GameObject history = Build.Ui("History", panel.transform, 290, 0, 50, 240);
        // A single inactive entry that acts as the template for history entries, with
        // historyPanelTemplateParent as their parent.
        GameObject entry = Build.Ui("HistoryEntry", history.transform, 0, 0, 50, 30);
        entry.AddComponent<TaskHistoryPanel>().Set("letterText", Build.Text("HistoryLetter", entry.transform, -10, 0))
            .Set("okImageGO", Build.Image("HistoryOk", entry.transform, 15, 0, 16, 16).gameObject)
            .Set("notOkImageGO", Build.Image("HistoryNotOk", entry.transform, 15, 0, 16, 16).gameObject);
        entry.SetActive(false);
        progress.AddComponent<TaskProgressPanel>().Set("taskProgressPanel", panel).Set("taskNameText", name).Set("taskList", rows)
            .Set("historyPanelTemplate", entry).Set("historyPanelTemplateParent", history);
        panel.SetActive(false);
    }

    private static CursorController Cursor()
    {
        // Each cursor gets its own 64 by 64 texture, named after its use.
        Texture2D Blank(string name) => new Texture2D(64, 64) { name = name };
        return Build.Object("CursorController").AddComponent<CursorController>()
            .Set("buildTaskCursorImage", Blank("BuildCursor")).Set("digTaskCursorImage", Blank("DigCursor"))
            .Set("repairTaskCursorImage", Blank("RepairCursor")).Set("scalingTaskCursorImage", Blank("ScalingCursor"))
            .Set("dragAndDropCursorIdleImage", Blank("DragCursor")).Set("dragAndDropCursorClickImage", Blank("DraggingCursor"));
    }

    // The task mode buttons, lit while their mode is on, and the panel naming the one under the pointer.
    private static void TaskButtons()
    {
        Transform buttons = Build.Ui("TaskButtons", hud, 0, 0, 0, 0).transform;
        // One button per mode, in this order from the top.
        TaskMode[] modes = { TaskMode.Build, TaskMode.Dig, TaskMode.Repair, TaskMode.Scaling };
        for (int i = 0; i < modes.Length; i++)
        {
            // The button names come from the enum names, as in "BuildButton". The buttons step
            // down 90 units from y = 760, giving y = 760, 670, 580 and 490.
            Image button = Build.Image(modes[i] + "Button", buttons, 70, 760 - i * 90, 80, 80);
            // The highlight is 90 units against the button's 80, so it frames the button. It is
            // not a raycast target, so clicks pass through to the button beneath.
            Image highlight = Build.Image(modes[i] + "Highlight", button.transform, 0, 0, 90, 90);
            highlight.raycastTarget = false;
            highlight.gameObject.SetActive(false);
            button.gameObject.AddComponent<TaskButton>().Set("task", modes[i]).Set("highlight", highlight.gameObject);
        }
        GameObject hover = Build.Ui("HoverPanel", buttons, 0, 0, 0, 0);
        Image box = Build.Image("HoverBox", hover.transform, 0, 0, 200, 50);
        // The hover box ignores raycasts, so it cannot block the task buttons it appears over.
        box.raycastTarget = false;
        hover.AddComponent<HoverPanel>().Set("panel", box.gameObject).Set("nameText", Build.Text("HoverName", box.transform, 150, 0));
        box.gameObject.SetActive(false);
    }

    private static ExplodeButton Explode()
    {
        GameObject explode = Build.Ui("Explode", hud, 960, 250, 0, 0);
        Button button = Build.Button("ExplodeButton", explode.transform, 0, 0, "_explode", 320, 100);
        // Hidden at start. The ExplodeButton component gets the button, its object and the
        // Animator used when it appears.
        button.gameObject.SetActive(false);
        return explode.AddComponent<ExplodeButton>().Set("_button", button).Set("_buttonObject", button.gameObject)
            .Set("_buttonAppearAnim", button.gameObject.AddComponent<Animator>());
    }

    private static GameObject ScoreScreen()
    {
        GameObject score = Build.Ui("ScoreScreen", hud, 960, 540, 0, 0);
        // The background is 1920 by 1080, centred with its parent at 960, 540.
        Image background = Build.Image("ScoreBackground", score.transform, 0, 0, 1920, 1080);
        GameObject container = Build.Image("ScoreContainer", score.transform, 0, 0, 800, 600).gameObject;
        GameObject[] stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Stars sit at x = -200, 0 and 200 and start hidden, so none shows until the score
            // screen turns them on.
            stars[i] = Build.Image("Star" + (i + 1), container.transform, -200 + i * 200, 100, 120, 120).gameObject;
            stars[i].SetActive(false);
        }
        ScoreScreen screen = score.AddComponent<ScoreScreen>().Set("_container", (RectTransform)container.transform)
            .Set("_background", background).Set("_scoreText", Build.Text("ScoreText", container.transform, 0, -40)).Set("_stars", stars);
        // The two buttons call the ScoreScreen's own methods, so they only work once the component
        // has been added above.
        Build.Button("Restart", container.transform, -180, -200, "_restart").onClick.AddListener(screen.ResetScene);
        Build.Button("ContinueToMenu", container.transform, 180, -200, "_continue").onClick.AddListener(screen.Continue);
        // The GameObject is returned rather than the component, because callers need both the
        // object (UIManager) and its ScoreScreen (via GetComponent).
        score.SetActive(false);
        return score;
    }

    // The in-game menu and the wiki menu, with the buttons that open them.
    private static void Menus()
    {
        GameObject ingame = Build.Ui("IngameMenu", hud, 960, 540, 0, 0);
        IngameMenu menu = ingame.AddComponent<IngameMenu>();
        GameObject panel = Build.Image("IngameMenuPanel", ingame.transform, 0, 0, 600, 500).gameObject;
        Build.Button("ResumeGame", panel.transform, 0, 120, "_resume").onClick.AddListener(menu.CloseMenu);
        Build.Button("ReturnToMenu", panel.transform, 0, 0, "_returnToMenu").onClick.AddListener(menu.ReturnToMenu);
        Build.Button("ExitGame", panel.transform, 0, -120, "_exit").onClick.AddListener(menu.ExitGame);
        // The menu gets only the panel as its container. The menu button made below stays on the
        // HUD, outside the panel, so it remains clickable while the panel is hidden.
        menu.Set("_menuContainer", panel);
        panel.SetActive(false);
        Build.Button("MenuButton", hud, 1850, 1030, "_menu", 120, 50).onClick.AddListener(menu.OpenMenu);

        GameObject wiki = Build.Ui("WikiMenu", hud, 960, 540, 0, 0);
        WikiMenu wikiMenu = wiki.AddComponent<WikiMenu>();
        GameObject wikiPanel = Build.Image("WikiMenuPanel", wiki.transform, 0, 0, 1400, 900).gameObject;
        Build.Button("OpenWiki", wikiPanel.transform, -300, 380, "_wiki").onClick.AddListener(wikiMenu.OpenWiki);
        Build.Button("OpenInstructions", wikiPanel.transform, 300, 380, "_instructions").onClick.AddListener(wikiMenu.OpenInstructions);
        Build.Button("CloseWikiMenu", wikiPanel.transform, 0, -400, "_close").onClick.AddListener(wikiMenu.CloseAll);

        GameObject wikiContainer = Build.Image("WikiContainer", wikiPanel.transform, 0, -20, 1300, 700).gameObject;
        // The content is 1500 units tall, enough for three topics spaced 500 apart.
        RectTransform content = (RectTransform)Build.Ui("WikiContent", wikiContainer.transform, 150, 0, 900, 1500).transform;
        List<RectTransform> titles = new List<RectTransform>();
        WikiPanel topics = wikiContainer.AddComponent<WikiPanel>();
        for (int i = 0; i < 3; i++)
        {
            // Copy of the loop counter for the lambda. C# for loops share a single variable, so
            // capturing i itself would give all three listeners the value 3 once the loop ends.
            int index = i;
            // Topic titles go at y = -20, -520 and -1020 in the content, and each body text sits
            // 60 units below its title.
            Text title = Build.Text("WikiTitle" + (i + 1), content, 0, -20 - i * 500, "_wikiTitle" + (i + 1));
            Build.Text("WikiText" + (i + 1), content, 0, -80 - i * 500, "_wikiText" + (i + 1));
            titles.Add(title.rectTransform);
            // Each topic button jumps to the title at the same index in the titles list passed to
            // the WikiPanel.
            Build.Button("WikiTopic" + (i + 1), wikiContainer.transform, -500, 200 - i * 80, "_wikiTitle" + (i + 1), 250, 60)
                .onClick.AddListener(() => topics.JumpToPosition(index));
        }
        topics.Set("_contentPanel", content).Set("_contentTitles", titles);
        Build.Button("CloseWiki", wikiContainer.transform, 500, -300, "_close", 200, 50).onClick.AddListener(wikiMenu.CloseWiki);
        // The wiki and instructions containers share one position and size inside the panel and
        // both start hidden, so WikiMenu decides which one shows.
        wikiContainer.SetActive(false);

        GameObject instructions = Build.Image("InstructionsContainer", wikiPanel.transform, 0, -20, 1300, 700).gameObject;
        Build.Text("InstructionsText", instructions.transform, 0, 100, "_instructionsText");
        Build.Button("CloseInstructions", instructions.transform, 500, -300, "_close", 200, 50).onClick.AddListener(wikiMenu.CloseInstructions);
        instructions.SetActive(false);
        wikiMenu.Set("_menuContainer", wikiPanel).Set("_wikiContainer", wikiContainer).Set("_instructionsContainer", instructions);
        wikiPanel.SetActive(false);
        Build.Button("WikiButton", hud, 1710, 1030, "_wiki", 120, 50).onClick.AddListener(wikiMenu.OpenMenu);
    }

    // The speakers' panels, which slide in from the left and the bottom, and the small text panel.
    private static DialogueManager Dialogues(ScoreScreen score, out GameObject smallPanel)
    {
        // A full-screen dimmer that starts fully transparent and ignores raycasts, so it blocks no
        // clicks while clear.
        Image dark = Build.Image("DarkPanel", hud, 960, 540, 1920, 1080);
        dark.raycastTarget = false;
        dark.color = Color.clear;
        Image character = Build.Image("CharacterPanel", hud, 220, 330, 400, 500);
        // Three moods for each of the two speakers. The objects keep this order in
        // _CharacterGameObjs, and every portrait starts hidden.
        string[] portraits = { "RoosaNormal", "RoosaExcited", "RoosaDisappointed", "TopiNormal", "TopiExcited", "TopiDisappointed" };
        GameObject[] portraitObjects = new GameObject[portraits.Length];
        for (int i = 0; i < portraits.Length; i++)
        {
            portraitObjects[i] = Build.Image(portraits[i], character.transform, 0, 0, 380, 480).gameObject;
            portraitObjects[i].SetActive(false);
        }
        Image dialogue = Build.Image("DialoguePanel", hud, 910, 150, 1000, 300);
        Text speaker = Build.Text("SpeakerName", dialogue.transform, -300, 110);
        Text line = Build.Text("DialogueText", dialogue.transform, 0, -20);
        line.rectTransform.sizeDelta = new Vector2(940, 200);
        // The small text panel is returned as an out value because UIManager also receives it as
        // smallDialoguePanel.
        smallPanel = Build.Image("SmallTextPanel", hud, 960, 950, 900, 80).gameObject;
        Text smallText = Build.Text("SmallText", smallPanel.transform, 0, 0);
        smallText.rectTransform.sizeDelta = new Vector2(860, 70);
        smallPanel.SetActive(false);

        GameObject manager = Build.Object("DialogueManager");
        AudioSource blip = manager.AddComponent<AudioSource>();
        // A mono clip of 2205 samples at 44100 Hz, which is 0.05 seconds long, not streamed. It
        // stays silent on awake and waits for an explicit play.
        blip.clip = AudioClip.Create("Blip", 2205, 1, 44100, false);
        blip.playOnAwake = false;
        return manager.AddComponent<DialogueManager>().Set("_scoreScreen", score).Set("_CharacterGameObjs", portraitObjects)
            .Set("_charTransform", character.rectTransform).Set("_diagTransform", dialogue.rectTransform).Set("_charImage", character)
            .Set("_darkPanel", dark).Set("_nameText", speaker).Set("_diagText", line)
            .Set("_smallTextPanelGO", smallPanel).Set("_smallTextPanelText", smallText);
    }

    /// <summary>
    /// Packs one line of dialogue: a speaker, a mood and a localization key. swapCharacter defaults
    /// to false.
    /// </summary>
    public static DialogueInfo Line(Character character, Mood mood, string key, bool swapCharacter = false)
    {
        return new DialogueInfo { character = character, mood = mood, Dialogue = key, swapCharacter = swapCharacter };
    }

    /// <summary>
    /// Creates the Dialogue asset at runtime. Thanks to params, one line or many can be passed
    /// directly, and the given array becomes Entries.
    /// </summary>
    public static Dialogue Dialogue(params DialogueInfo[] lines)
    {
        Dialogue dialogue = ScriptableObject.CreateInstance<Dialogue>();
        dialogue.Entries = lines;
        return dialogue;
    }

    /// <summary>
    /// A selectable task: a box on the TaskObject layer with its TaskController and an outline
    /// child. Its texts are keys made from the key stem: Name, the answers A to C, Hint, Ok for the
    /// correct dialogue and Wrong1 and Wrong2 for the wrong answers' dialogues.
    /// </summary>
    public static T Task<T>(string name, Vector3 position, Vector3 size, TaskPhase phase, string key, int incorrectAnswers) where T : TaskObject
    {
        // The root is placed with a layer argument of 10. Its TaskController gets an empty list
        // that AddTask then fills.
        GameObject root = Build.Box(name, position, size, 10);
        root.AddComponent<TaskController>().Set("taskObjects", new List<TaskObject>());
        // The outline must be the root's first child, because AddTask reads the highlightable
        // through GetChild(0).
        Outline(root);
        return AddTask<T>(root, phase, key, incorrectAnswers);
    }

    /// <summary>Another task on a task's object, for the other phase; its TaskController picks by phase.</summary>
    public static T AddTask<T>(GameObject root, TaskPhase phase, string key, int incorrectAnswers) where T : TaskObject
    {
        // Requires a root made by Task. Without a TaskController, the reflective read of
        // taskObjects throws. The read reaches the private list that Task filled through Set, so
        // each task added here joins that same list.
        T task = root.AddComponent<T>();
        ((List<TaskObject>)typeof(TaskController).GetField("taskObjects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(root.GetComponent<TaskController>())).Add(task);
        task._taskPhase = phase;
        task._incorrectAnswerCount = incorrectAnswers;
        // Keys come from the stem. For stem "fieldBarriers" with incorrectAnswers = 1, the wrong
        // answers are {"_fieldBarriersB", ""}; with 2 they are {"_fieldBarriersB",
        // "_fieldBarriersC"}. Both wrong-answer dialogues are built whatever the count.
        task.Set("highlightableObjects", new[] { root.transform.GetChild(0).GetComponent<HighlightableObject>() })
            .Set("_taskName", "_" + key + "Name").Set("_correctTask", "_" + key + "A").Set("_taskHint", "_" + key + "Hint")
            .Set("_incorrectTask", new[] { "_" + key + "B", incorrectAnswers > 1 ? "_" + key + "C" : "" })
            .Set("_correctDialogue", Dialogue(Line(Character.RoosaRuuti, Mood.Excited, "_" + key + "Ok")))
            .Set("_incorrectDialogues", new List<Dialogue>
            {
                Dialogue(Line(Character.TopiTerasvilla, Mood.Disappointed, "_" + key + "Wrong1")),
                Dialogue(Line(Character.TopiTerasvilla, Mood.Disappointed, "_" + key + "Wrong2")),
            });
        return task;
    }

    /// <summary>The hidden copy of an object that shows its outline when highlighted or selected.</summary>
    public static HighlightableObject Outline(GameObject target)
    {
        // The outline is a child of the target, so it moves with the target. Its name is the
        // target's name with "Outline" appended.
        GameObject outline = Build.Object(target.name + "Outline", target.transform);
        outline.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Outline"));
        return outline.AddComponent<HighlightableObject>();
    }

    /// <summary>A shown part with no collider of its own.</summary>
    public static GameObject Prop(string name, Vector3 position, Transform parent)
    {
        GameObject prop = Build.Object(name, parent);
        prop.transform.position = position;
        // The part gets a mesh filter and a renderer but no collider, so it takes no part in
        // physics hits.
        prop.AddComponent<MeshFilter>().mesh = new Mesh { name = "Cube" };
        prop.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        return prop;
    }

    // The field road's barriers, to be closed before the blast.
    private static void FieldBarriers()
    {
        // Centre plus (-40, 1, 30) is (460, 1, 530), west and north of the camera's focus.
        Vector3 at = Centre + new Vector3(-40, 1, 30);
        FieldBarriersTask task = Task<FieldBarriersTask>("FieldBarriers", at, new Vector3(16, 2, 3), TaskPhase.PreBlast, "fieldBarriers", 1);
        // The arms sit 4 units either side of the task's centre, at x = 456 and 464, within the
        // 16-wide box. With _needToClose set, the task is about closing the barriers.
        task.Set("_needToClose", true).Set("taskObjectList", Arms("FieldBarrier", task.transform, at + Vector3.left * 4, at + Vector3.right * 4));
    }

    /// <summary>Barrier arms, each with the Animator its task opens and closes, under the task.</summary>
    public static List<GameObject> Arms(string name, Transform task, params Vector3[] positions)
    {
        // Gives one arm per position, named with a 1-based suffix, as in "FieldBarrier1" and
        // "FieldBarrier2". No positions gives an empty list.
        List<GameObject> arms = new List<GameObject>();
        for (int i = 0; i < positions.Length; i++)
        {
            // Each arm is a child of the task's transform and is placed at the given world
            // position.
            GameObject arm = Prop(name + (i + 1), positions[i], task);
            arm.AddComponent<Animator>();
            arms.Add(arm);
        }
        return arms;
    }
}
