// The menu scenes: "MainMenuLevelSelect" (main menu, level select and colony slots) and
// "IntermediateLoadScene" (the loading screen shown between scenes).
// Objects a host input file clicks or types into have names without spaces (see InputScript.cs):
//   Play, BackToMainMenu, Select_<Level>, NewColony, ColonyName, StartColony, LoadColony,
//   ColonyRow0-4, ColonyUp, ColonyDown, LoadButton, DeleteButton, ConfirmDelete, CancelDelete,
//   StarterOn/StarterOff and EasyOn/EasyOff (handler OnMouseDownBehave).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    // One level select entry per level that SaveGameManager's default index lists, in its order.
    // The last four start locked and open after that many levels beaten or medallions won.
    private class LevelEntry
    {
        /// <summary>
        /// Used as the planet object's name, the entry's _levelName and title text, and the prefix
        /// of the entry's object names. It also forms the description key: "Level_Craters" gives
        /// "Level_Craters_Description".
        /// </summary>
        public string Name;
        /// <summary>
        /// Copied to _requiresNLevelsBeatenToUnlock. It is zero for every entry except Level_Lakes
        /// (3) and Level_CenterMesa (6).
        /// </summary>
        public int LevelsBeaten;
        /// <summary>
        /// Copied to _requiresNMedallionsToUnlock. It is nonzero only for the two entries that
        /// follow those two.
        /// </summary>
        public int Medallions;
        /// <summary>
        /// The revenue goal. Every entry sets it, always paired with GoalDate.
        /// </summary>
        public int Revenue;
        public string CrateType;
        /// <summary>
        /// A crate count of zero means the entry gets no crate goal. For example, Level_BigCliffs
        /// ("" and 0) leaves the entry's crate fields untouched.
        /// </summary>
        public int Crates;

        public LevelEntry(string name, int levelsBeaten, int medallions, int revenue, string crateType, int crates)
        {
            Name = name;
            LevelsBeaten = levelsBeaten;
            Medallions = medallions;
            Revenue = revenue;
            CrateType = crateType;
            Crates = crates;
        }
    }

    /// <summary>
    /// The array index becomes _scenarioLevelIndex, the 1-based number text and the planet's x
    /// position. Level_CoastLine at index 2 gets the number "3" and x = 40.
    /// </summary>
    private static readonly LevelEntry[] s_Levels = new LevelEntry[]
    {
        new LevelEntry("Level_BigCliffs", 0, 0, 500000, "", 0),
        new LevelEntry("Level_Craters", 0, 0, 750000, "Iron", 50),
        new LevelEntry("Level_CoastLine", 0, 0, 1000000, "Coal", 50),
        new LevelEntry("Level_BigIslands", 0, 0, 1000000, "Gold", 40),
        new LevelEntry("Level_OpenSpace", 0, 0, 1250000, "Oil", 60),
        new LevelEntry("Level_BigLake", 0, 0, 1250000, "Steel Plates", 40),
        new LevelEntry("Level_IslandHopper", 0, 0, 1500000, "Capacitors", 30),
        new LevelEntry("Level_CompactCanyon", 0, 0, 1500000, "Gold Fuel", 30),
        new LevelEntry("Level_BigCliffs_ResourceClusters", 0, 0, 2000000, "Ethanol", 40),
        new LevelEntry("Level_Lakes", 3, 0, 2000000, "Grain Meal", 40),
        new LevelEntry("Level_CenterMesa", 6, 0, 2500000, "Capacitors", 60),
        new LevelEntry("Level_OpenSpaceRocketsOnly", 0, 1, 2500000, "Gold Fuel", 60),
        new LevelEntry("Level_BigLake_CenterResources", 0, 3, 3000000, "Steel Plates", 80)
    };

    /// <summary>
    /// One shared text for every revenue goal date and every crate goal date.
    /// </summary>
    private const string GoalDate = "In 10 months";

    /// <summary>
    /// The Canvas part depends on order. The colony loader, goal setter, right screen and colony
    /// buttons are all created before the scenario loop, which hands each entry references to them.
    /// The panels are hidden only after their children and references are wired.
    /// </summary>
    private static void BuildMainMenu()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        AudioSource music = camera.AddComponent<AudioSource>();
        music.outputAudioMixerGroup = new AudioMixerGroup(new AudioMixer());
        SaveGameManager saveManager = camera.AddComponent<SaveGameManager>();
        CameraPlanetJumper jumper = camera.AddComponent<CameraPlanetJumper>();
        camera.AddComponent<LoadingScreenReferences>();
        GameObject sounds = new GameObject("MenuSounds");
        sounds.transform.SetParent(camera.transform);
        // Menu sound effects play through a separate AudioSource on the camera's "MenuSounds"
        // child, not through the music source on the camera.
        camera.AddComponent<CameraOrientedSoundEffects>()._myAudioSource = sounds.AddComponent<AudioSource>();

        GameObject steam = new GameObject("SteamManager");
        steam.tag = "SteamManager";
        steam.AddComponent<SteamManager>()._currentGameLanguage = "english";

        GameObject loader = new GameObject("SceneLoader");
        loader.tag = "SaveLoader";
        loader.AddComponent<SceneLoader>();

        // The planets the camera jumps between, and the sun rotator whose child is the mid point.
        GameObject planets = new GameObject("Planets");
        jumper._sunRotator = new GameObject("SunRotator").transform;
        jumper._sunRotator.SetParent(planets.transform);
        new GameObject("SunPoint").transform.SetParent(jumper._sunRotator);

        List<Text> translated = new List<Text>();
        GameObject canvas = UIObject("Canvas", null);
        canvas.AddComponent<Canvas>();
        CanvasTranslatorSelectionScreen translator = canvas.AddComponent<CanvasTranslatorSelectionScreen>();
        translator._translationTextElements = translated;
        // It passes null, so the planet title stays out of the translation list; its text starts
        // empty.
        jumper._titleUI = Label("PlanetTitle", canvas.transform, "", null);

        // Main menu screen, shown over the level select until Play hides it.
        GameObject mainMenu = UIObject("MainMenuScreen", canvas.transform);
        // Play is given _onValue false. BackToMainMenu sets only _mainMenuScreenEnable, so its
        // _onValue keeps the component's own value. Both buttons act on the same mainMenu object.
        UIBackButtonLevelSelect play = Button<UIBackButtonLevelSelect>("Play", mainMenu.transform, "PLAY", translated);
        play._mainMenuScreenEnable = mainMenu;
        play._onValue = false;
        Button<UIBackButtonLevelSelect>("BackToMainMenu", canvas.transform, "BACK", translated)._mainMenuScreenEnable = mainMenu;
        Label("SelectScenarioLabel", canvas.transform, "SELECT A SCENARIO", translated);

        // Right screen and goal panel of the selected scenario.
        UILevelSelectScreenRight screenRight = UIObject("ScreenRight", canvas.transform).AddComponent<UILevelSelectScreenRight>();
        // The right screen's title, image and description are created as its children in that
        // order.
        screenRight._title = Label("ScenarioTitle", screenRight.transform, "", null);
        screenRight._image = UIObject("ScenarioImage", screenRight.transform).AddComponent<Image>();
        screenRight._description = Label("ScenarioDescription", screenRight.transform, "", null);
        UIGoalSetterLevelSelect goalSetter = UIObject("Goals", canvas.transform).AddComponent<UIGoalSetterLevelSelect>();
        // The three layouts have one, two and three slots, and each starts hidden because
        // GoalDisplay deactivates it.
        goalSetter._singleGoalDisplay = GoalDisplay("SingleGoal", goalSetter.transform, 1);
        goalSetter._doubleGoalDisplay = GoalDisplay("DoubleGoal", goalSetter.transform, 2);
        goalSetter._tripleGoalDisplay = GoalDisplay("TripleGoal", goalSetter.transform, 3);

        // New and load colony choices: the load button's parent hides when the scenario has no
        // saves, and its grandparent's Image dims.
        GameObject colonyOptions = UIObject("ColonyOptions", canvas.transform);
        colonyOptions.AddComponent<Image>();
        GameObject loadColonyPanel = UIObject("LoadColonyPanel", colonyOptions.transform);
        UILevelLoadColony loadColony = Button<UILevelLoadColony>("LoadColony", loadColonyPanel.transform, "LOAD COLONY", translated);
        UINewColonyEnable newColony = Button<UINewColonyEnable>("NewColony", colonyOptions.transform, "NEW COLONY", translated);
        // The two colony choice buttons reference each other, so each one can reach the other.
        loadColony._newColonyEnableButton = newColony;
        newColony._loadColonyEnableButton = loadColony;

        // The colony list: five rows, scroll buttons, load and delete.
        UIColonyLoader colonyLoader = UIObject("ColonyLoader", canvas.transform).AddComponent<UIColonyLoader>();
        // The load button and the colony loader are linked in both directions before the rows,
        // which need the loader, are built.
        loadColony._loadObject = colonyLoader;
        colonyLoader._loadColonyButton = loadColony;
        colonyLoader._scrollBoxParent = UIObject("ColonyRows", colonyLoader.transform).transform;
        UILoadColony loadButton = Button<UILoadColony>("LoadButton", colonyLoader.transform, "LOAD", translated);
        loadButton._colonyLoader = colonyLoader;
        // There are five rows, ColonyRow0 to ColonyRow4. Each gets four untranslated labels (name,
        // mission, medallion, time) because their text comes from save data.
        for (int i = 0; i < 5; i++)
        {
            // The empty text means Button adds no label child; the row's labels are added right
            // after under their own names.
            UIColonySelectButton row = Button<UIColonySelectButton>("ColonyRow" + i, colonyLoader._scrollBoxParent, "", null);
            row._myLoader = colonyLoader;
            row._buttonThatBeginsLoad = loadButton;
            row._mySaveName = Label("ColonyRow" + i + "Name", row.transform, "", null);
            row._missionStatus = Label("ColonyRow" + i + "Mission", row.transform, "", null);
            row._medallionStatus = Label("ColonyRow" + i + "Medallion", row.transform, "", null);
            row._currentTime = Label("ColonyRow" + i + "Time", row.transform, "", null);
        }
        Button<UIShiftColonyUpButton>("ColonyUp", colonyLoader.transform, "", null)._loader = colonyLoader;
        Button<UIShiftColonyDownButton>("ColonyDown", colonyLoader.transform, "", null)._loader = colonyLoader;
        // The confirm panel exists before DeleteButton so that button can take it as _openMenu.
        // DeleteButton and CancelDelete share the same component type and the same target.
        GameObject deleteConfirm = UIObject("DeleteConfirm", colonyLoader.transform);
        Button<UIDeleteSaveOpenMenuButton>("DeleteButton", colonyLoader.transform, "DELETE", translated)._openMenu = deleteConfirm;
        Label("DeleteConfirmLabel", deleteConfirm.transform, "DELETE THIS COLONY?", translated);
        UIConfirmDeleteButton confirmDelete = Button<UIConfirmDeleteButton>("ConfirmDelete", deleteConfirm.transform, "DELETE", translated);
        confirmDelete._openMenu = deleteConfirm;
        confirmDelete._colonyLoader = colonyLoader;
        Button<UIDeleteSaveOpenMenuButton>("CancelDelete", deleteConfirm.transform, "CANCEL", translated)._openMenu = deleteConfirm;
        // The panel is hidden only after its label and both buttons are parented and wired.
        deleteConfirm.SetActive(false);

        // The new colony panel: name field, start button, its three error objects and the
        // STARTER and EASY switches.
        GameObject newColonyPanel = UIObject("NewColonyPanel", canvas.transform);
        newColony._enableUIElement = newColonyPanel;
        Label("ColonyNameLabel", newColonyPanel.transform, "COLONY NAME", translated);
        InputField nameField = UIObject("ColonyName", newColonyPanel.transform).AddComponent<InputField>();
        UINameColonyStart start = Button<UINameColonyStart>("StartColony", newColonyPanel.transform, "START", translated);
        start._inputField = nameField;
        start._text1 = Label("ColonyNameText", nameField.transform, "", null);
        start._text2 = Label("ColonyNamePlaceholder", nameField.transform, "", null);
        start._colonyLoader = colonyLoader;
        // The three error objects map to _error0 (name used), _error1 (empty) and _error2
        // (invalid). Each comes back already hidden from ErrorObject.
        start._error0 = ErrorObject("ErrorNameUsed", newColonyPanel.transform, "NAME ALREADY USED", translated);
        start._error1 = ErrorObject("ErrorNameEmpty", newColonyPanel.transform, "NAME EMPTY", translated);
        start._error2 = ErrorObject("ErrorNameInvalid", newColonyPanel.transform, "NAME INVALID", translated);
        OnOffSwitch("Starter", "STARTER", newColonyPanel.transform, start, translated);
        OnOffSwitch("Easy", "EASY", newColonyPanel.transform, start, translated);
        // Both panels are deactivated last, after every reference into them has been assigned.
        newColonyPanel.SetActive(false);
        colonyLoader.gameObject.SetActive(false);

        // The scenario entries: children 0 title, 1 number, 2 completed mark, 3 medallion, 4 the
        // select button (hidden when locked).
        UILevelScenarioSelectSetup setup = UIObject("ScreenLeft", canvas.transform).AddComponent<UILevelScenarioSelectSetup>();
        // The translator and the colony loader both receive the left screen that holds the
        // scenario entries.
        translator._screenLeftTransform = setup.transform;
        colonyLoader._levelScenarioSelectSetup = setup;
        for (int i = 0; i < s_Levels.Length; i++)
        {
            LevelEntry level = s_Levels[i];
            GameObject planet = new GameObject(level.Name);
            planet.transform.SetParent(planets.transform);
            // Planets are spaced 20 units apart on x. Each view sits 6 units back on local z from
            // its planet.
            planet.transform.position = new Vector3(i * 20f, 0f, 0f);
            GameObject view = new GameObject(level.Name + "View");
            view.transform.SetParent(planet.transform);
            view.transform.localPosition = new Vector3(0f, 0f, -6f);

            GameObject entryObject = UIObject("Scenario_" + level.Name, setup.transform);
            entryObject.AddComponent<Image>();
            UILevelSelectScenarioSelect entry = entryObject.AddComponent<UILevelSelectScenarioSelect>();
            entry._levelName = level.Name;
            entry._levelDescription = level.Name + "_Description";
            entry._scenarioLevelIndex = i;
            entry._requiresNLevelsBeatenToUnlock = level.LevelsBeaten;
            entry._requiresNMedallionsToUnlock = level.Medallions;
            entry._dateAchieveRevenuGoal = GoalDate;
            entry._revenueGoal = level.Revenue;
            // Only entries with crates get a crate goal and date. Level_BigCliffs shows just the
            // revenue goal.
            if (level.Crates > 0)
            {
                entry._dateAchieveCrate1Goal = GoalDate;
                entry._cratesWorth1Type = level.CrateType;
                entry._cratesWorth1Value = level.Crates;
            }
            // The order of these five calls sets the child indices 0 to 4 that the comment above
            // lists. The Image sits on the entry object itself, so it takes no child slot.
            entry._textTitle = Label("Scenario_" + level.Name + "Title", entryObject.transform, level.Name, null);
            // The displayed number is index + 1, so the first entry shows "1".
            entry._textNumber = Label("Scenario_" + level.Name + "Number", entryObject.transform, (i + 1).ToString(), null);
            UIObject("Scenario_" + level.Name + "Completed", entryObject.transform).SetActive(false);
            UIObject("Scenario_" + level.Name + "Medallion", entryObject.transform).SetActive(false);
            // The button passes empty text, so it gets no label. The button and the entry
            // reference each other.
            entry._myButton = Button<UILevelButtonFunction>("Select_" + level.Name, entryObject.transform, "", null);
            entry._myButton._myScenarioSelect = entry;
            entry._scenarioSetup = setup;
            entry._goalSetter = goalSetter;
            entry._screenRight = screenRight.gameObject;
            entry._loadColonyButton = loadColony;
            entry._newColonyEnableButton = newColony;
            entry._colonyLoader = colonyLoader;
            entry._myPlanetTransform = planet.transform;
            entry._myPlanetViewTransform = view.transform;
        }
    }

    // The loading screen between the menu and a level: it shows the tip SteamManager holds.
    private static void BuildIntermediateLoadScene()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject canvas = UIObject("Canvas", null);
        canvas.AddComponent<Canvas>();
        GameObject loadingScreen = UIObject("LoadingScreen", canvas.transform);
        Text tip = Label("LoadingTip", loadingScreen.transform, "", null);
        // The cast holds because UIObject adds a RectTransform, and in Unity that replaces the
        // object's Transform, so .transform returns it.
        RectTransform bar = (RectTransform)UIObject("LoadingBar", loadingScreen.transform).transform;
        // The tip text and the bar's RectTransform are given to LoadingScreenBehavior, which lives
        // on the LoadingScreen object itself.
        LoadingScreenBehavior behavior = loadingScreen.AddComponent<LoadingScreenBehavior>();
        behavior._myTextTip = tip;
        behavior._loadBarShrink = bar;
    }

    /// <summary>
    /// Every UI object gets a RectTransform. A null parent leaves the object at the scene root, as
    /// both canvases are.
    /// </summary>
    private static GameObject UIObject(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go;
    }

    // A Text; when its text is a key of englishPreset.txt it goes in the translator's list.
    private static Text Label(string name, Transform parent, string text, List<Text> translated)
    {
        // Passing null for translated keeps the label out of the translator's list, as is done for
        // texts filled in at run time.
        Text label = UIObject(name, parent).AddComponent<Text>();
        label.text = text;
        if (translated != null)
        {
            translated.Add(label);
        }
        return label;
    }

    // A button: its script, a hover highlight and a selection highlight (both off), and a label.
    private static T Button<T>(string name, Transform parent, string text, List<Text> translated) where T : UIButtonGeneral
    {
        // The UIButtonGeneral constraint is what gives every T the _highlight and
        // _selectionHighlight fields set here. The child names take the suffixes "Highlight" and
        // "Selection", for example "PlayHighlight".
        GameObject go = UIObject(name, parent);
        T button = go.AddComponent<T>();
        button._highlight = UIObject(name + "Highlight", go.transform).AddComponent<Image>();
        button._highlight.enabled = false;
        button._selectionHighlight = UIObject(name + "Selection", go.transform).AddComponent<Image>();
        button._selectionHighlight.enabled = false;
        // Empty text adds no label child, so the button's only children are its two highlights.
        if (text != string.Empty)
        {
            Label(name + "Label", go.transform, text, translated);
        }
        return button;
    }

    // Hidden until UINameColonyStart shows it.
    private static GameObject ErrorObject(string name, Transform parent, string text, List<Text> translated)
    {
        // The label is created inside the error object, so showing or hiding the error object
        // shows or hides its message with it.
        GameObject error = UIObject(name, parent);
        Label(name + "Label", error.transform, text, translated);
        error.SetActive(false);
        return error;
    }

    // Goal slots: children 0 back, 1 text, 2 icon.
    private static GameObject GoalDisplay(string name, Transform parent, int slots)
    {
        // Slot objects are named by display name plus index, and their parts take the suffixes
        // "Back", "Text" and "Icon". For example, slot 1 of DoubleGoal has a child
        // "DoubleGoal1Back".
        GameObject display = UIObject(name, parent);
        for (int i = 0; i < slots; i++)
        {
            GameObject slot = UIObject(name + i, display.transform);
            UIObject(name + i + "Back", slot.transform).AddComponent<Image>();
            Label(name + i + "Text", slot.transform, "", null);
            UIObject(name + i + "Icon", slot.transform).AddComponent<Image>();
        }
        display.SetActive(false);
        return display;
    }

    // An on/off switch: the knob and the on and off buttons that move it.
    private static void OnOffSwitch(string name, string type, Transform parent, UINameColonyStart start, List<Text> translated)
    {
        // InLevelSwitch returns the on button, and the off button is reached through its
        // _offButton. The label goes on the on button's parent, beside both buttons, and both
        // buttons are given the same start button.
        UIOnOffButton on = InLevelSwitch(name, type, parent);
        Label(name + "Label", on.transform.parent, type, translated);
        on._colonyStart = start;
        on._offButton._colonyStart = start;
    }
}
