// The level's market, goals, research and unlocks, added by the level builder's
// ExtendMarketResearch: MarketSaturation's goal icons, the market price list
// (UILoadSaturation), the research rows (UIResearchButton, UIResearchBuyButton), the unlock tree
// (UISelectUnlockRedo, UIResearchUnlockButtonRedo), a tool bought with money (UIRocketUnlockButton,
// UISelectObjectButton, UILockSetStatus) and the research dome with its panel and claim button.
// Objects a host input file clicks have names without spaces:
//   Research<researchType>_<tier>, ResearchBuy, Unlock_<lockType>, UnlockResearch,
//   ToolSelect_ClawTrackPitStop, ToolBuy_ClawTrackPitStop, ResearchClaim.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The market price list's rows, in alphabetical order.
    private static readonly string[] s_MarketItems =
    {
        "Ash", "Capacitors", "Coal", "Coal Ore", "Crude Oil", "Ethanol", "Gold", "Gold Fuel", "Gold Ore",
        "Grain Meal", "Green Grain", "Green Grass", "Iron", "Iron Ore", "Oil", "Red Grain", "Red Grass",
        "Steel Plates"
    };

    // The research rows: Upgrades' level fields, each with five tiers.
    private static readonly string[] s_MarketResearchTypes =
    {
        "_mineCartSpeedUpgradeLevel", "_clawTrainSpeedUpgradeLevel", "_robotSpeedUpgradeLevel",
        "_mineCartCountUpgradeLevel", "_clawTrainCountUpgradeLevel", "_trainArrivalUpgradeLevel",
        "_truckArrivalUpgradeLevel"
    };

    private static readonly int[] s_MarketResearchTierCosts = { 2000, 5000, 10000, 20000, 40000 };

    // The unlock tree: one entry per Upgrades flag (but the pit stop's, bought with money), its
    // research cost and the researched items it asks.
    private class MarketUnlockEntry
    {
        public string LockType;
        public int Cost;
        public string[] Items;
        public int[] Amounts;

        public MarketUnlockEntry(string lockType, int cost, string[] items, int[] amounts)
        {
            LockType = lockType;
            Cost = cost;
            Items = items;
            Amounts = amounts;
        }
    }

    private static readonly MarketUnlockEntry[] s_MarketUnlockTree =
    {
        new MarketUnlockEntry("Refiner", 3000, new string[] { "Iron Ore" }, new int[] { 15 }),
        new MarketUnlockEntry("Conveyor", 3000, new string[0], new int[0]),
        new MarketUnlockEntry("Combiner", 8000, new string[] { "Iron", "Coal" }, new int[] { 15, 15 }),
        new MarketUnlockEntry("Underground", 8000, new string[0], new int[0]),
        new MarketUnlockEntry("ClawTrackSingle", 5000, new string[] { "Coal Ore" }, new int[] { 15 }),
        new MarketUnlockEntry("ClawTrackBounce", 5000, new string[0], new int[0]),
        new MarketUnlockEntry("TrainTrackSingle", 10000, new string[] { "Gold Ore" }, new int[] { 15 }),
        new MarketUnlockEntry("OilRig", 10000, new string[0], new int[0]),
        new MarketUnlockEntry("StraightPipe", 5000, new string[0], new int[0]),
        new MarketUnlockEntry("RedFarm", 8000, new string[0], new int[0]),
        new MarketUnlockEntry("GreenHouse", 12000, new string[0], new int[0]),
        new MarketUnlockEntry("Rocket", 20000, new string[] { "Steel Plates" }, new int[] { 15 })
    };

    static partial void ExtendMarketResearch(Level level)
    {
        MarketGoals(level);
        MarketPrices(level);
        MarketResearchRows(level);
        MarketUnlockTree(level);
        MarketToolUnlock(level, "ClawTrains", 5, "ClawTrackPitStop", 50000);
        MarketResearchDome(level);
    }

    private static Image MarketImage(string name, Transform parent, bool enabled)
    {
        Image image = UIChild(name, parent).AddComponent<Image>();
        image.enabled = enabled;
        return image;
    }

    private static Sprite MarketSprite(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    // The goal icons MarketSaturation puts on its goal bar and mission panels (the level builder
    // makes those).
    private static void MarketGoals(Level level)
    {
        MarketSaturation market = level.Camera.GetComponent<MarketSaturation>();
        market._moneyGoalNeutral = MarketSprite("Goal");
        market._moneyGoalSuccess = MarketSprite("Goal Success");
        market._moneyGoalFail = MarketSprite("Goal Fail");
    }

    // UILoadSaturation skips its child 0 and orders the tagged rows by price on the slots of the others.
    private static void MarketPrices(Level level)
    {
        GameObject list = UIChild("MarketPrices", level.Hud);
        UILoadSaturation prices = list.AddComponent<UILoadSaturation>();
        prices._lowSaturationArrow = MarketSprite("Arrow Low");
        prices._mediumSaturationArrow = MarketSprite("Arrow Medium");
        prices._highSaturationArrow = MarketSprite("Arrow High");
        prices._zeroSaturationTextColor = Color.white;
        prices._lowSaturationTextColor = Color.red;
        prices._mediumSaturationTextColor = Color.yellow;
        prices._highSaturationTextColor = Color.green;
        prices._lowSaturationThreshold = 20f;
        prices._mediumSaturationThreshold = 45f;
        prices._highSaturationThreshold = 67f;
        UIChild("Header", list.transform);
        for (int i = 0; i < s_MarketItems.Length; i++)
        {
            GameObject row = UIChild("Market_" + s_MarketItems[i].Replace(" ", ""), list.transform);
            row.transform.localPosition = new Vector3(0f, -30f * (i + 1), 0f);
            UIMarketSaturationResourceTag tag = row.AddComponent<UIMarketSaturationResourceTag>();
            tag._resourceTag = s_MarketItems[i];
            tag._alphabeticOrderValue = s_MarketItems.Length - i;
            Text price = UIText(row.name + "Price", row.transform, "");
            UIText(row.name + "Saturation", price.transform, "");
            MarketImage("Arrow", price.transform, false);
        }
    }

    // The research panel: a row per upgrade, its tiers as the row's children in tier order, and the
    // buy button two levels below the panel's UIAutoSelectUpgrade.
    private static void MarketResearchRows(Level level)
    {
        Upgrades upgrades = level.Camera.GetComponent<Upgrades>();
        GameObject panel = UIChild("Research", level.Hud);
        UIAutoSelectUpgrade autoSelect = panel.AddComponent<UIAutoSelectUpgrade>();
        GameObject buyArea = UIChild("ResearchBuyArea", panel.transform);
        UIResearchBuyButton buy = UIChild("ResearchBuy", buyArea.transform).AddComponent<UIResearchBuyButton>();
        buy._greyOutButton = MarketImage("GreyOut", buy.transform, true);
        buy._highlight = MarketImage("Highlight", buy.transform, false);
        buy._description = UIText("ResearchDescription", buyArea.transform, "");
        buy._selectedButtonCostField = UIText("ResearchCost", buyArea.transform, "");
        foreach (string researchType in s_MarketResearchTypes)
        {
            UIResearchRowSetup row = UIChild("ResearchRow" + researchType, panel.transform).AddComponent<UIResearchRowSetup>();
            row._researchType = researchType;
            for (int tier = 0; tier < s_MarketResearchTierCosts.Length; tier++)
            {
                UIResearchButton button = UIChild("Research" + researchType + "_" + tier, row.transform).AddComponent<UIResearchButton>();
                button._researchLevelToAvailable = tier;
                button._researchMoneyRequired = s_MarketResearchTierCosts[tier];
                button._researchType = researchType;
                button._myRowSetup = row;
                button._buyButton = buy;
                button._availableImage = MarketImage("Available", button.transform, false);
                button._boughtImage = MarketImage("Bought", button.transform, false);
                button._highlight = MarketImage("Highlight", button.transform, false);
                button._selectionHighlight = MarketImage("Selected", button.transform, false);
                button._descriptionText = UIText(button.name + "Description", button.transform, researchType.Trim('_') + " " + (tier + 1));
                row._myButtons.Add(button);
            }
            autoSelect._researchRows.Add(row);
            upgrades._researchRowList.Add(row);
        }
    }

    // The unlock tree: its entries copy their lock type, cost and requirements onto the one unlock
    // button, whose resource display has two item slots and the weight slot last.
    private static void MarketUnlockTree(Level level)
    {
        GameObject tree = UIChild("UnlockTree", level.Hud);
        UIResearchUnlockButtonRedo unlock = UIChild("UnlockResearch", tree.transform).AddComponent<UIResearchUnlockButtonRedo>();
        unlock._lockType = "";
        unlock._greyOutButton = MarketImage("GreyOut", unlock.transform, true);
        unlock._highlight = MarketImage("Highlight", unlock.transform, false);
        unlock._unlockedDisplay = UIChild("UnlockedDisplay", unlock.transform);
        unlock._unlockedDisplay.SetActive(false);
        GameObject display = UIChild("Requirements", tree.transform);
        unlock._resourceDisplay = display.AddComponent<UIResearchUnlockResearchedResourcesDisplay>();
        for (int slot = 0; slot < 3; slot++)
        {
            GameObject requirement = UIChild("Requirement" + slot, display.transform);
            if (slot < 2)
            {
                requirement.AddComponent<UIResourceDisplay>();
            }
            UIText(requirement.name + "Amount", requirement.transform, "");
            UIChild("BarBack", requirement.transform);
            UIBarGrowGeneral bar = UIChild("Bar", requirement.transform).AddComponent<UIBarGrowGeneral>();
            bar._growRect = bar.GetComponent<RectTransform>();
        }
        Text title = UIText("UnlockTitle", tree.transform, "");
        Text description = UIText("UnlockDescription", tree.transform, "");
        Text cost = UIText("UnlockCost", tree.transform, "");
        foreach (MarketUnlockEntry entry in s_MarketUnlockTree)
        {
            UISelectUnlockRedo select = UIChild("Unlock_" + entry.LockType, tree.transform).AddComponent<UISelectUnlockRedo>();
            select._lockType = entry.LockType;
            select._upgradeCost = entry.Cost;
            select._title = entry.LockType;
            select._description = entry.LockType;
            select._requiredItemTypes.AddRange(entry.Items);
            select._requiredItemAmounts.AddRange(entry.Amounts);
            select._titleBox = title;
            select._descriptionBox = description;
            select._moneyTextBox = cost;
            select._unlockButton = unlock;
            select._selector = MarketImage("Selector", select.transform, false);
            select._unlockedImage = MarketImage("Unlocked", select.transform, false);
            select._unlockedImage2 = MarketImage("Locked", select.transform, true);
            select._defaultSelect = entry == s_MarketUnlockTree[0];
        }
    }

    // A build-menu tool that is bought with money: its select button with the lock, in its tab at
    // the place UIMenuToggle reads it from, and the unlock panel with the buy button.
    private static void MarketToolUnlock(Level level, string tab, int index, string tool, int cost)
    {
        Upgrades upgrades = level.Camera.GetComponent<Upgrades>();
        UIOpenMenu menu = Host.Find("Tab" + tab).GetComponent<UIOpenMenu>();
        UISelectObjectButton select = UIChild("ToolSelect_" + tool, menu._uiOpenObject.transform).AddComponent<UISelectObjectButton>();
        menu._mySelectObjectButtons.Insert(index, select);
        select._mySelectedObjectName = tool;
        select._playerUpgrades = upgrades;
        select._highlight = MarketImage("Highlight", select.transform, false);
        select._selectionHighlight = MarketImage("Selected", select.transform, false);
        GameObject lockIcon = UIChild("ToolLock_" + tool, select.transform);
        select._lockImage = lockIcon.AddComponent<Image>();
        UILockSetStatus lockStatus = lockIcon.AddComponent<UILockSetStatus>();
        lockStatus._mySelectedObjectName = tool;
        lockStatus._playerUpgrades = upgrades;

        GameObject panel = UIChild("ToolUnlock_" + tool, level.Hud);
        select._rocketUnlockOpenObject = panel;
        UIRocketUnlockButton buy = UIChild("ToolBuy_" + tool, panel.transform).AddComponent<UIRocketUnlockButton>();
        buy._lockType = tool;
        buy._upgradeCost = cost;
        buy._description = tool;
        buy._selectRocket = select;
        buy._lockImage = select._lockImage;
        buy._disableObject = panel;
        buy._highlight = MarketImage("Highlight", buy.transform, false);
        buy._greyOutButton = MarketImage("GreyOut", buy.transform, true);
        buy._greyOutText = UIText("ToolCost_" + tool, buy.transform, cost.ToString("N0"));
    }

    // The research dome: its entrance cast box, container, power wire, sounds and particles, and the
    // research bay panel with the claim button that its selection (its build tool's,
    // Scenes.Building.cs) opens.
    private static void MarketResearchDome(Level level)
    {
        GameObject dome = level.Prefabs["ResearchDome"];
        ResearchDome research = dome.GetComponent<ResearchDome>();
        GameObject cast = Part("Entrance Cast", dome);
        BoxCollider castBox = cast.AddComponent<BoxCollider>();
        castBox.size = new Vector3(14f, 2f, 14f);
        // The dome only reads the box's size: it collides with nothing, so building beside the dome
        // isn't refused.
        castBox.enabled = false;
        research._castForSurroundingEntranceTunnelsTransform = cast.transform;
        research._redSignObject = Part("Red Sign", dome);
        research._redSignObject.SetActive(false);
        // The container in its middle, which the tubes beside it fill, evens out with theirs; until
        // its first pass it counts as a network of the dome's storage, so what a save loads is kept.
        research._myContainer = Part("Container", dome).AddComponent<BasicContainerStandalone>();
        research._myContainer.gameObject.AddComponent<BoxCollider>();
        research._myContainer._attemptsEquilibrium = true;
        research._myContainer._maxItemAmount = research._maxItemStorage;
        research._myContainer._totalNetworkStorage = research._maxItemStorage;
        research._loopAudio = MarketDomeAudio("Loop Audio", dome);
        research._operatingAudio = MarketDomeAudio("Operating Audio", dome);
        research._claimAudio = MarketDomeAudio("Claim Audio", dome);
        research._shutdownAudio = MarketDomeAudio("Shutdown Audio", dome);
        research._processingParticles = Part("Processing", dome).AddComponent<ParticleSystem>();
        research._canClaimParticlesLoop = Part("Can Claim", dome).AddComponent<ParticleSystem>();
        ParticleSystem.MainModule canClaim = research._canClaimParticlesLoop.main;
        canClaim.loop = false;
        research._currentlyFullParticlesLoop = Part("Full", dome).AddComponent<ParticleSystem>();
        research._playerClaimedPuffOneTime = Part("Claimed Puff", dome);
        Part("Puff", research._playerClaimedPuffOneTime).AddComponent<ParticleSystem>();

        PowerWire wire = dome.AddComponent<PowerWire>();
        wire._wireConnectionPointTransform = Part("Wire Point", dome).transform;
        wire._parabolaRendererPrefab = level.PowerLine;
        research._myWire = wire;
        PowerConsumer consumer = dome.AddComponent<PowerConsumer>();
        consumer._myWire = wire;
        wire._myPowerConsumer = consumer;
        research._myPipes = new List<WaterPipe> { FactoryWaterInlet(dome, consumer) };

        // The research bay panel: UIAcceptedResourcesLoader shows the power and water state on the
        // texts under its child 3 (children 1 and 2, each an image over two texts).
        GameObject panel = UIChild("ResearchBayPanel", level.Hud);
        UIAcceptedResourcesLoader loader = panel.AddComponent<UIAcceptedResourcesLoader>();
        loader._myLoadType = "ResearchBay";
        loader._redSprite = MarketSprite("Red");
        loader._darkSprite = MarketSprite("Dark");
        level.Camera.GetComponent<PlayerSelectionUIMenus>()._researchBayMenu = panel;
        UIText("ResearchBayTitle", panel.transform, "Research Dome");
        Text points = UIText("ResearchBayPoints", panel.transform, "");
        UIResearchDomePointDisplay pointDisplay = points.gameObject.AddComponent<UIResearchDomePointDisplay>();
        pointDisplay._myLoader = loader;
        pointDisplay._textDisplay = points;
        UIResearchDomeClaimButton claim = UIChild("ResearchClaim", panel.transform).AddComponent<UIResearchDomeClaimButton>();
        claim._myLoader = loader;
        claim._backImage = MarketImage("Back", claim.transform, true);
        claim._highlight = MarketImage("Highlight", claim.transform, false);
        GameObject states = UIChild("ResearchBayStates", panel.transform);
        UIChild("Header", states.transform);
        foreach (string state in new string[] { "Power", "Water" })
        {
            Image back = MarketImage("ResearchBay" + state, states.transform, true);
            UIText("ResearchBay" + state + "Label", back.transform, state);
            UIText("ResearchBay" + state + "Value", back.transform, "");
        }
        panel.SetActive(false);
    }

    private static AudioSource MarketDomeAudio(string name, GameObject dome)
    {
        GameObject audio = Part(name, dome);
        audio.SetActive(false);
        return audio.AddComponent<AudioSource>();
    }
}
