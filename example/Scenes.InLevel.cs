// The level's in-level menus: the pause button, the options panel's controls, the
// tips and finance panels, the bottom-left HUD with its cash-fly labels, the top-right goals panel,
// the build menu's cost labels and the deposits' hover hints.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void ExtendInLevelMenus(Level level)
    {
        // The depth-of-field profile the options change, and the debug keys (VsyncToggle).
        level.Camera.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();
        level.Camera.AddComponent<VsyncToggle>();

        UIPauseButton pause = UIChild("PauseButton", level.Hud).AddComponent<UIPauseButton>();
        pause._selectionHighlight = InLevelHighlight("PauseHighlight", pause.transform);

        InLevelOptions(level);
        InLevelTips(level);
        InLevelFinances(level);
        InLevelBottomLeft(level);
        InLevelCashFlies(level.Camera.GetComponent<PlayerMoney>()._cashFlyParent.transform, "CashFly");
        InLevelCashFlies(level.Camera.GetComponent<PlayerMoney>()._cashFlyAtMouseParent.transform, "CashFlyAtMouse");
        InLevelTopRightGoals(level);
        InLevelCostLabels();
        InLevelDepositHovers();
    }

    private static Image InLevelHighlight(string name, Transform parent)
    {
        Image highlight = UIChild(name, parent).AddComponent<Image>();
        highlight.enabled = false;
        return highlight;
    }

    // A tab that opens its panel (UIOpenMenu, as the game menu's button).
    private static void InLevelOpener(string name, Transform parent, GameObject panel)
    {
        UIOpenMenu opener = UIChild(name, parent).AddComponent<UIOpenMenu>();
        opener._uiOpenObject = panel;
        opener._selectionHighlight = InLevelHighlight(name + "Highlight", opener.transform);
    }

    private static Slider InLevelSlider(GameObject go, float min, float max, float value)
    {
        Slider slider = go.AddComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }

    // The options panel (the level's closed "Options" panel with its effects volume slider): a
    // master volume slider, field of view and its reset, depth-of-field focus and the Edge Pan,
    // DOFTiltShift and CameraFriction switches. The settings are restored at the level's start by
    // UIReferenceOptionSliders on the HUD; the volumes when the panel first opens
    // (MainMenuForceVolumeSet) and when loading ends (AudioOptionsReference).
    private static void InLevelOptions(Level level)
    {
        UIOptionsAudioSlider effectsVolume = level.Camera.GetComponent<AudioOptionsReference>()._audioSliderReference;
        GameObject options = level.Options;
        InLevelOpener("OptionsButton", level.Hud, options);

        GameObject master = UIChild("MasterVolume", options.transform);
        UIOptionsAudioSlider masterVolume = master.AddComponent<UIOptionsAudioSlider>();
        masterVolume._audioMixer = level.Camera.GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer;
        masterVolume._masterAudioSlider = InLevelSlider(master, 0f, 100f, 0f);
        masterVolume._useString = "Master_vol";
        // Each slider's On Value Changed calls its script's handler, as hooked in the Inspector.
        effectsVolume._masterAudioSlider.onValueChanged.AddListener(value => effectsVolume.SetMasterVolumeValue());
        masterVolume._masterAudioSlider.onValueChanged.AddListener(value => masterVolume.SetMasterVolumeValue());
        MainMenuForceVolumeSet volumes = options.AddComponent<MainMenuForceVolumeSet>();
        volumes._slider = effectsVolume;
        volumes._slider2 = masterVolume;

        GameObject fov = UIChild("FieldOfView", options.transform);
        UIFieldOfViewSlider fovSlider = fov.AddComponent<UIFieldOfViewSlider>();
        fovSlider._masterAudioSlider = InLevelSlider(fov, 30f, 110f, 60f);
        fovSlider._masterAudioSlider.onValueChanged.AddListener(value => fovSlider.SetValue());
        UIToolTips fovTip = UIChild("FieldOfViewLabel", options.transform).AddComponent<UIToolTips>();
        fovTip._onMouseEnterGameobject = UIText("FieldOfViewTip", fovTip.transform, "Field of view").gameObject;
        fovTip._onMouseEnterGameobject.SetActive(false);
        UIChild("FovReset", options.transform).AddComponent<UIFovResetButton>()._fovSlider = fovSlider._masterAudioSlider;

        GameObject focus = UIChild("FocusDistance", options.transform);
        UIDOFFocusSlider focusSlider = focus.AddComponent<UIDOFFocusSlider>();
        focusSlider._masterAudioSlider = InLevelSlider(focus, 1f, 100f, 10f);
        focusSlider._masterAudioSlider.onValueChanged.AddListener(value => focusSlider.SetValue());

        UIReferenceOptionSliders restore = UIChild("OptionsRestore", level.Hud).AddComponent<UIReferenceOptionSliders>();
        restore._fovSlider = fovSlider;
        restore._edgePanOnOff = InLevelSwitch("EdgePan", "Edge Pan", options.transform);
        restore._dofTiltShiftOnOff = InLevelSwitch("DOFTiltShift", "DOFTiltShift", options.transform);
        restore._cameraFrictionOnOff = InLevelSwitch("CameraFriction", "CameraFriction", options.transform);
        restore._dofFocusSlider = focusSlider;
    }

    // An on/off switch: the knob and the on and off buttons that move it; gives the on button.
    private static UIOnOffButton InLevelSwitch(string name, string type, Transform parent)
    {
        GameObject root = UIChild(name + "Switch", parent);
        UIOnOffDrag knob = UIChild(name + "Knob", root.transform).AddComponent<UIOnOffDrag>();
        UIOnOffButton on = UIChild(name + "On", root.transform).AddComponent<UIOnOffButton>();
        UIOnOffButton off = UIChild(name + "Off", root.transform).AddComponent<UIOnOffButton>();
        on._mySetPos = new Vector3(10f, 0f, 0f);
        off._mySetPos = new Vector3(-10f, 0f, 0f);
        foreach (UIOnOffButton button in new UIOnOffButton[] { on, off })
        {
            button._type = type;
            button._myDragger = knob;
            button._onButton = on;
            button._offButton = off;
        }
        return on;
    }

    // The tips panel: each tip an image and a text holding its englishPreset key; it translates
    // them and hides itself on waking, and its arrows page through them.
    private static void InLevelTips(Level level)
    {
        GameObject panel = UIChild("Tips", level.Hud);
        UITips tips = panel.AddComponent<UITips>();
        string[] keys = { "TIP CONVEYORS", "TIP INTERIOR", "TIP POWER" };
        for (int i = 0; i < keys.Length; i++)
        {
            tips._tipImages.Add(UIChild("TipImage" + i, panel.transform).AddComponent<Image>());
            tips._tipTexts.Add(UIText("TipText" + i, panel.transform, keys[i]));
        }
        tips._tipNumberDisplay = UIText("TipNumber", panel.transform, "");
        UITipCycleArrowButton next = UIChild("TipNext", panel.transform).AddComponent<UITipCycleArrowButton>();
        next._myTips = tips;
        UITipCycleArrowButton previous = UIChild("TipPrevious", panel.transform).AddComponent<UITipCycleArrowButton>();
        previous._myTips = tips;
        previous._cycleValue = -1;
        InLevelOpener("TipsButton", level.Hud, panel);
    }

    // The finance panel: page 0 the revenue, page 1 the costs with the weekly power cost and the
    // monthly tax, page 2 the all-time summary; its headings hold englishPreset keys.
    private static void InLevelFinances(Level level)
    {
        GameObject panel = UIChild("Finances", level.Hud);
        UIFinances finances = panel.AddComponent<UIFinances>();
        GameObject revenue = UIChild("FinancesRevenuePage", panel.transform);
        GameObject costs = UIChild("FinancesCostsPage", panel.transform);
        GameObject summary = UIChild("FinancesSummaryPage", panel.transform);
        finances._enableGOs.AddRange(new GameObject[] { revenue, costs, summary });
        finances._tipTexts.Add(UIText("FinancesRevenueTitle", revenue.transform, "FINANCES REVENUE"));
        finances._tipTexts.Add(UIText("FinancesCostsTitle", costs.transform, "FINANCES COSTS"));
        finances._tipTexts.Add(UIText("FinancesSummaryTitle", summary.transform, "FINANCES SUMMARY"));

        finances._previous6MonthRevenue = UIText("Revenue6Months", revenue.transform, "");
        finances._previous3MonthRevenue = UIText("Revenue3Months", revenue.transform, "");
        finances._previousMonthRevenue = UIText("RevenuePreviousMonth", revenue.transform, "");
        finances._currentMonthRevenue = UIText("RevenueThisMonth", revenue.transform, "");
        finances._previousMonthCratesSold = UIText("WeightRecord", revenue.transform, "");
        finances._currentMonthCratesSold = UIText("Weight3Months", revenue.transform, "");
        finances._previous6MonthPowerCost = UIText("Costs6Months", costs.transform, "");
        finances._previous3MonthPowerCost = UIText("Costs3Months", costs.transform, "");
        finances._previousMonthPowerCost = UIText("CostsPreviousMonth", costs.transform, "");
        finances._currentMonthPowerCost = UIText("CostsThisMonth", costs.transform, "");
        Text powerCost = UIText("PowerCost", costs.transform, "");
        powerCost.gameObject.AddComponent<UIUpdatePowerCostDisplay>()._myElement = powerCost;
        Text monthlyTax = UIText("MonthlyTax", costs.transform, "");
        monthlyTax.gameObject.AddComponent<UIUpdateMonthlyTaxDisplay>()._myElement = monthlyTax;

        UIUpdateFinances update = summary.AddComponent<UIUpdateFinances>();
        update._allTimeRevenue = UIText("AllTimeRevenue", summary.transform, "");
        update._previousMonthRevenue = UIText("SummaryRevenue", summary.transform, "");
        update._previousMonthPowerCost = UIText("SummaryPowerCost", summary.transform, "");
        update._previousMonthCratesSold = UIText("SummaryCratesSold", summary.transform, "");

        UIFinanceCycleButton next = UIChild("FinancesNext", panel.transform).AddComponent<UIFinanceCycleButton>();
        next._myTips = finances;
        UIFinanceCycleButton previous = UIChild("FinancesPrevious", panel.transform).AddComponent<UIFinanceCycleButton>();
        previous._myTips = finances;
        previous._cycleValue = -1;
        InLevelOpener("FinancesButton", level.Hud, panel);
    }

    // The bottom-left counters (money, research, month and year, robot supply, each over its
    // shadow) and the month's progress bar.
    private static void InLevelBottomLeft(Level level)
    {
        GameObject bottomLeft = UIChild("HudBottomLeft", level.Hud);
        UIBottomLeftLoader loader = bottomLeft.AddComponent<UIBottomLeftLoader>();
        loader._moneyText = UIText("HudMoney", bottomLeft.transform, "0");
        loader._moneyTextBack = UIText("HudMoneyShadow", bottomLeft.transform, "0");
        loader._researchText = UIText("HudResearch", bottomLeft.transform, "0");
        loader._researchTextBack = UIText("HudResearchShadow", bottomLeft.transform, "0");
        loader._yearText = UIText("HudMonthYear", bottomLeft.transform, "");
        loader._yearTextBack = UIText("HudMonthYearShadow", bottomLeft.transform, "");
        loader._supplyText = UIText("HudRobotSupply", bottomLeft.transform, "");
        loader._supplyTextBack = UIText("HudRobotSupplyShadow", bottomLeft.transform, "");
        loader._supplyText.gameObject.AddComponent<UIHoverExplanation>()._englishKey = "Robot supply";
        loader._gainMoneyColor = new Color(0.4f, 1f, 0.4f);
        loader._loseMoneyColor = new Color(1f, 0.4f, 0.4f);
        loader._gainResearchColor = new Color(0.4f, 0.8f, 1f);
        loader._loseResearchColor = new Color(1f, 0.4f, 0.4f);

        UIMonthProgressBar bar = UIChild("HudMonthBar", bottomLeft.transform).AddComponent<UIMonthProgressBar>();
        bar._bar = UIChild("HudMonthBarFill", bar.transform).transform;
    }

    // The cash-fly pool: closed labels that a change of money starts.
    private static void InLevelCashFlies(Transform parent, string name)
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject label = UIChild(name + i, parent);
            UICashFly fly = label.AddComponent<UICashFly>();
            fly._foreText = UIText(name + i + "Text", label.transform, "");
            fly._backText = UIText(name + i + "Shadow", label.transform, "");
            fly._gainColor = new Color(0.4f, 1f, 0.4f);
            fly._gainColorBack = Color.black;
            fly._lossColor = new Color(1f, 0.4f, 0.4f);
            fly._lossColorBack = Color.black;
            fly._plusSymbol = UIChild(name + i + "Plus", label.transform);
            fly._plusSymbol.AddComponent<Image>();
            fly._electricSymbol = UIChild(name + i + "Electric", label.transform);
            fly._electricSymbol.AddComponent<Image>();
            label.SetActive(false);
        }
    }

    // The top-right goals panel, closed until its button opens it: the medallion's progress (the
    // 3-month weight record against the badge goal, the map's exhausted deposits against all of
    // them) and the red X of a mission whose time has run out.
    private static void InLevelTopRightGoals(Level level)
    {
        GameObject panel = UIChild("TopRightGoals", level.Hud);
        UIMedallionTopRUpdateProgress medallion = panel.AddComponent<UIMedallionTopRUpdateProgress>();
        medallion._revenueGoalBar = InLevelGoalBar("MedallionWeight", panel.transform);
        medallion._depositGoalBar = InLevelGoalBar("MedallionDeposits", panel.transform);
        GameObject redX = UIChild("GoalsRedX", panel.transform);
        redX.AddComponent<Image>();
        redX.SetActive(false);
        panel.AddComponent<UITopRGoalsShowRedX>()._redX = redX;
        panel.SetActive(false);
        InLevelOpener("GoalsButton", level.Hud, panel);
    }

    private static GoalBarStretch InLevelGoalBar(string name, Transform parent)
    {
        GoalBarStretch bar = UIChild(name, parent).AddComponent<GoalBarStretch>();
        bar._textFieldUpdate = UIText(name + "Progress", bar.transform, "");
        bar._stretchTransform = UIChild(name + "Fill", bar.transform).transform;
        return bar;
    }

    // The cost label of each priced tool of the build menu, red while the colony can't pay it.
    private static void InLevelCostLabels()
    {
        InLevelCostLabel("Container1x1", ContainerSmallPrice);
        InLevelCostLabel("BoxMaker", CrateMakerPrice);
        InLevelCostLabel("Combiner", CombinerPrice);
        InLevelCostLabel("Refiner", RefinerPrice);
        InLevelCostLabel("MiningRig", MiningRigPrice);
        InLevelCostLabel("PowerPole", PowerPolePrice);
        InLevelCostLabel("TransferTubeD2D", TransferTubeD2DPrice);
        InLevelCostLabel("TransferClaw", TransferClawPrice);
        InLevelCostLabel("Door", DoorPrice);
        InLevelCostLabel("Drone", 5000);
        InLevelCostLabel("DroneBay", 10000);
        InLevelCostLabel("ResearchBay", ResearchDomePrice);
        InLevelCostLabel("PowerStation", PowerStationPrice);
        InLevelCostLabel("WaterReservoir", WaterReservoirPrice);
        InLevelCostLabel("Rocket", RocketPrice);
        InLevelCostLabel("OilRig", OilRigPrice);
        InLevelCostLabel("GreenFarm", GreenFarmPrice);
        InLevelCostLabel("RedFarm", RedFarmPrice);
        InLevelCostLabel("GreenHouse", GreenHousePrice);
        InLevelCostLabel("Container2x2", ContainerBigPrice);
        InLevelCostLabel("UndergroundYellow", ContainerUndergroundPrice);
        InLevelCostLabel("UndergroundBlue", ContainerUndergroundPrice);
        InLevelCostLabel("UndergroundGreen", ContainerUndergroundPrice);
        InLevelCostLabel("TransferTubeD2T", TransferTubeD2TPrice);
        InLevelCostLabel("TransferTubeT2D", TransferTubeT2DPrice);
        InLevelCostLabel("TransferTubeD2D3L", TransferTubeD2D3LPrice);
        InLevelCostLabel("ClawTrackPickUp", ClawStationPrice);
        InLevelCostLabel("ClawTrackPutDown", ClawStationPrice);
        InLevelCostLabel("ClawTrackBounce", ClawBouncePrice);
        InLevelCostLabel("TrainSilo", TrainSiloPrice);
        InLevelCostLabel("TrainTunnelEntrance", TunnelPrice);
        InLevelCostLabel("TrainTunnelExit", TunnelPrice);
        InLevelCostLabel("PitStop", PitStopPrice);
        InLevelCostLabel("TruckTunnelEntrance", TunnelPrice);
        InLevelCostLabel("TruckTunnelExit", TunnelPrice);
    }

    private static void InLevelCostLabel(string tool, int price)
    {
        Text label = UIText("Cost " + tool, Host.Find("Tool" + tool).transform, price.ToString("N0"));
        label.color = Color.white;
        UICostColorSetter setter = label.gameObject.AddComponent<UICostColorSetter>();
        setter._haveEnoughMoneyColor = Color.white;
        setter._notHaveMoneyColor = new Color(1f, 0.4f, 0.4f);
    }

    // The hover hint keys (englishHoverGenerate.txt) of the map's deposits, by ore.
    private static readonly Dictionary<string, string> InLevelDepositKeys = new Dictionary<string, string>
    {
        { "Iron Ore", "Iron deposit" }, { "Coal Ore", "Coal deposit" }, { "Gold Ore", "Gold deposit" }, { "Crude Oil", "Oil deposit" }
    };

    // Each deposit of the map shows its hint while the mouse is over it.
    private static void InLevelDepositHovers()
    {
        foreach (Resource deposit in Object.FindObjectsOfType<Resource>())
        {
            deposit.gameObject.AddComponent<ResourceHoverDisplay>()._englishKey = InLevelDepositKeys[deposit._singleItemType];
        }
    }
}
