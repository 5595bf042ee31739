/*
 * Creates all of the game's data assets as ScriptableObject instances in one constructor pass and
 * links them to each other by direct reference. Fish, Bait and Character fill in a fixed set of
 * tuning values, so each call states only what differs between items. Fish also appends each new
 * fish to pool as a side effect. Stage, Line and Branch build plain dialog records, and Branch
 * points at stages by their index in the character's stage array. The mission is built last
 * because it refers to missionGiver, trout and money, which must already exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// The game's data assets, made in code as ScriptableObjects: fish, baits, characters with their
    /// dialog stages and branches, the mission with its reward, and the tournament's contestants.
    /// </summary>
    public class GameData
    {
        public FishProperties trout, perch, goldenCarp;
        /// <summary>
        /// Initialised by the field initializer, which runs before the constructor body, so the
        /// Fish calls there can append to it. It ends up holding trout, perch and golden carp in
        /// creation order.
        /// </summary>
        public List<FishPoolItem> pool = new List<FishPoolItem>();
        /// <summary>
        /// After construction, worm is the only bait with infinite set to true.
        /// </summary>
        public BaitProperties worm, shrimp;
        /// <summary>
        /// The first four carry dialog stages. The two rivals carry only fish counts and rarities,
        /// which GameScene hands to the tournament as contestants.
        /// </summary>
        public CharacterProperties shopkeeper, missionGiver, guide, host, rivalAnn, rivalBob;
        public MissionProperties troutMission;
        public MissionRewardProperties money;

        public GameData(Prefabs prefabs)
        {
            // The last argument is the number of catching stages: trout and perch get 2, the
            // golden carp gets 3.
            trout = Fish(1, "Trout", "A speckled river fish", RarityEnum.common, 30, 5, 10, prefabs.troutModel, 2);
            perch = Fish(2, "Perch", "A striped lake fish", RarityEnum.common, 25, 4, 8, prefabs.perchModel, 2);
            goldenCarp = Fish(3, "Golden Carp", "A rare shining carp", RarityEnum.rare, 50, 20, 50, prefabs.carpModel, 3);

            // A rareWeight of 20 gives the worm weights of 80 common and 20 rare.
            worm = Bait(10, "Worm", "A wriggly worm that common fish like", 5, 20, 5, prefabs.wormModel);
            // Bait never sets infinite, so it is switched on here for the worm only.
            worm.infinite = true;
            // A rareWeight of 50 splits the shrimp's odds evenly, 50 common to 50 rare, at a price
            // of 20 against the worm's 5.
            shrimp = Bait(11, "Shrimp", "A shrimp that draws rare fish", 20, 50, 10, prefabs.shrimpModel);

            money = ScriptableObject.CreateInstance<MissionRewardProperties>();
            money.name = "Money";
            money.type = MissionRewardEnum.Money;

            // The order of these stages fixes their indexes, which the branches below use: 0
            // offers the choice, 1 opens selling, 2 is the no-fish reply, and 3 opens buying.
            shopkeeper = Character("Marina", 0.03f,
                Stage(DialogStageType.Branch, null, Line("Welcome to my shop! What do you need?", DialogType.Branch)),
                Stage(DialogStageType.BranchItem, GameEvents.OnTryToOpenStoreSell, Line("Let me see what you caught.")),
                Stage(DialogStageType.BranchItem, null, Line("You have no fish to sell yet.", DialogType.Confirm, ReactionEnum.Neutral)),
                Stage(DialogStageType.BranchItem, GameEvents.OnTryToOpenStoreBuy, Line("Take a look at my baits.")));
            // Sell fish leads to stage 1, with stage 2 as its fail index under the SHOP_SELL
            // check. Buy baits uses stage 3 for both indexes, so it has a single outcome.
            shopkeeper.dialogBranches = new[]
            {
                Branch("Sell fish", 1, 2, DialogPreProcessingEnum.SHOP_SELL),
                Branch("Buy baits", 3, 3, DialogPreProcessingEnum.NONE)
            };

            // The MissionStart stage is given no lines, so its dialogs array is empty.
            missionGiver = Character("Old Tom", 0.03f,
                Stage(DialogStageType.Normal, null, Line("Hello there, young angler!"), Line("I might have a job for you.")),
                Stage(DialogStageType.MissionStart, null),
                Stage(DialogStageType.Repeat, null, Line("Thanks again for the trout!", DialogType.Confirm, ReactionEnum.Happy)));

            guide = Character("Nina", 0.03f,
                Stage(DialogStageType.Repeat, GameEvents.OnFishingTutorialStart, Line("Want to learn how to fish? Follow me!")));

            // The end-of-tournament callback is a lambda, so GameEvents.Cur is read when that
            // stage ends rather than while this data is built. The start callback is a method
            // group bound now.
            host = Character("Captain Rui", 0.03f,
                Stage(DialogStageType.Branch, null, Line("This is the fishing tournament!", DialogType.Branch)),
                Stage(DialogStageType.BranchItem, GameEvents.OnTournamentStart, Line("The tournament starts now. Good luck!")),
                Stage(DialogStageType.BranchItem, () => GameEvents.Cur.OnTournamentEnd(), Line("The day is over. Let's count the points!")));
            host.dialogBranches = new[]
            {
                Branch("Start the tournament", 1, 1, DialogPreProcessingEnum.NONE),
                Branch("End the tournament", 2, 2, DialogPreProcessingEnum.NONE)
            };

            // Created without stages, so dialogStages is empty. Ann's catch count runs from 1 to 4
            // with common fish only, and Bob's from 2 to 5 with common and rare fish.
            rivalAnn = Character("Ann", 0.03f);
            rivalAnn.minFishCount = 1;
            rivalAnn.maxFishCount = 4;
            rivalAnn.rarities = new[] { RarityEnum.common };
            rivalBob = Character("Bob", 0.03f);
            rivalBob.minFishCount = 2;
            rivalBob.maxFishCount = 5;
            rivalBob.rarities = new[] { RarityEnum.common, RarityEnum.rare };

            troutMission = ScriptableObject.CreateInstance<MissionProperties>();
            troutMission.name = troutMission.missionName = "Trout for dinner";
            troutMission.propId = 100;
            troutMission.requestFrom = missionGiver;
            // One trout is required, with a minimum size of 35.
            troutMission.requiredItens = new[] { new MissionItemProperties { propId = 1, fishType = trout, quantity = 1, minSize = 35 } };
            troutMission.dialogs = new[] { Line("Could you bring me a trout of at least 35 cm?"), Line("I will pay you 50 coins.", DialogType.Confirm, ReactionEnum.Happy) };
            // The 50 coins here match the amount promised in the mission's second line.
            troutMission.reward = new[] { new MissionRewardItemProperties { reward = money, quantity = 50 } };
        }

        /// <summary>
        /// Instance method because it writes to pool. Every fish shares the tuning values below;
        /// only identity, rarity, size, value, prefab and stage count vary between calls.
        /// </summary>
        FishProperties Fish(int id, string name, string description, RarityEnum rarity, float size, int sellValue, int pointValue, GameObject prefab, int stages)
        {
            var fish = ScriptableObject.CreateInstance<FishProperties>();
            fish.name = fish.propName = name;
            fish.propId = id;
            fish.description = description;
            fish.sprite = SceneTools.Sprite(name + " icon");
            fish.prefab = prefab;
            fish.baseSellValue = sellValue;
            fish.basePointValue = pointValue;
            fish.size = size;
            fish.inventoryScale = 1;
            fish.maxScaleVariation = 1.5f;
            fish.minBaitTime = 1;
            fish.maxBaitTime = 2;
            fish.catchGap = 2;
            fish.catchingStages = stages;
            fish.catchingStages_1 = new FishCatchingStage[stages];
            // Each stage is 0.25 faster than the one before it. For the golden carp's 3 stages,
            // the speeds are 1.0, 1.25 and 1.5, all with precision 0.3.
            for (int i = 0; i < stages; i++) fish.catchingStages_1[i] = new FishCatchingStage { speed = 1f + 0.25f * i, precision = 0.3f };
            fish.angleThreshold = 60;
            fish.catchingBuildUpRate = 1;
            fish.fleaTime = 3;
            fish.rumbleFeedback = 0.6f;
            fish.bucketAngleThreshold = 60;
            fish.minBucketAngle = 10;
            fish.maxBucketAngle = 30;
            fish.speed = 1.5f;
            fish.speedBeingPulled = 0.5f;
            fish.foundRecoilSpeed = 2;
            fish.minSwimRate = 1;
            fish.maxSwimRate = 2;
            fish.minAngleDirectionChange = 20;
            fish.maxAngleDirectionChange = 45;
            fish.pullFeedbackSpeed = 1.5f;
            fish.canChangeDirectionWithTime = true;
            fish.changeDirectionTime = 2;
            fish.leapSpeed = 2;
            pool.Add(new FishPoolItem { fishProperties = fish, rarity = rarity });
            return fish;
        }

        /// <summary>
        /// Stores rarity weights as common = 100 − rareWeight and rare = rareWeight, so the pair
        /// always sums to 100. A rareWeight above 100 would give common a negative weight.
        /// </summary>
        BaitProperties Bait(int id, string name, string description, int price, int rareWeight, int increaseStep, GameObject prefab)
        {
            var bait = ScriptableObject.CreateInstance<BaitProperties>();
            bait.name = bait.baitName = bait.propName = name;
            bait.propId = id;
            bait.description = description;
            bait.sprite = SceneTools.Sprite(name + " icon");
            bait.prefab = prefab;
            bait.value = price;
            bait.rarities = new List<DictionaryEditorInput<RarityEnum, int>>
            {
                new DictionaryEditorInput<RarityEnum, int> { key = RarityEnum.common, value = 100 - rareWeight },
                new DictionaryEditorInput<RarityEnum, int> { key = RarityEnum.rare, value = rareWeight }
            };
            bait.chanceIncreases = RarityEnum.rare;
            bait.increaseStep = increaseStep;
            return bait;
        }

        /// <summary>
        /// Defaults to no branches and no rarities, so callers only override what they use. Face
        /// sprites exist only for Neutral and Happy, which are the only reactions the dialog lines
        /// use.
        /// </summary>
        CharacterProperties Character(string name, float writeDelay, params DialogStage[] stages)
        {
            var character = ScriptableObject.CreateInstance<CharacterProperties>();
            character.name = character.characterName = name;
            character.writeDelay = writeDelay;
            character.dialogStages = stages;
            character.dialogBranches = new DialogBranch[0];
            character.characterBody = SceneTools.Sprite(name + " body");
            character.characterFaces = new List<DialogReaction>
            {
                new DialogReaction { reaction = ReactionEnum.Neutral, image = SceneTools.Sprite(name + " neutral face") },
                new DialogReaction { reaction = ReactionEnum.Happy, image = SceneTools.Sprite(name + " happy face") }
            };
            character.rarities = new RarityEnum[0];
            return character;
        }

        static DialogStage Stage(DialogStageType type, System.Action callback, params DialogItem[] lines)
        {
            // dialogEndCallback is always created, even with no callback, so a stage never holds a
            // null event.
            var stage = new DialogStage { dialogStageType = type, dialogs = lines, dialogEndCallback = new EventTrigger.TriggerEvent() };
            // The listener drops the event's BaseEventData argument and calls the plain Action.
            if (callback != null) stage.dialogEndCallback.AddListener(_ => callback());
            return stage;
        }

        static DialogItem Line(string content, DialogType type = DialogType.Confirm, ReactionEnum reaction = ReactionEnum.Neutral) =>
            new DialogItem { content = content, dialogType = type, reaction = reaction };

        /// <summary>
        /// stage and failStage are indexes into the owning character's dialogStages, so reordering
        /// the Stage calls breaks these indexes.
        /// </summary>
        static DialogBranch Branch(string description, int stage, int failStage, DialogPreProcessingEnum check) =>
            new DialogBranch { description = description, dialogStageIndex = stage, dialogStageFailIndex = failStage, dialogPreProcessingEnum = check };
    }
}
