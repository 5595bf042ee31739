using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Inventory, bait selection and store buying and selling.
    /// </summary>
    public class InventoryTests
    {
        static FishInventory Inventory => GameWorld.Get<FishInventory>("GameSystems");
        static int Money => GameWorld.Field<int>(Inventory, "money");

        /// <summary>
        /// A new game at the fishing spot with two fish caught.
        /// </summary>
        static GameWorld TwoFish() => new GameWorld().NewGame().WalkTo(0, 2).CatchFish().CatchFish();

        /// <summary>
        /// Option 1 is "Sell fish" and option 2 is "Buy baits".
        /// </summary>
        static GameWorld OpenShop(GameWorld world, int option) =>
            world.WalkTo(-8, -2).Press("<Gamepad>/buttonSouth").SkipTyping().Do($"click Option#{option}", "wait 0.1").ConfirmDialog();

        [Fact]
        public void TheInventoryShowsFishAndBaitsSelectsTheFirstAndSwitchesTabs()
        {
            using var world = TwoFish();
            world.Press("<Keyboard>/i");
            Assert.Equal(PlayerState.CheckingInventory, GameWorld.Get<PlayerController>("Player").PlayerState);
            var fish = Inventory.FishItens.Values.Cast<FishInventoryItem>().ToList();
            string screen = world.Screen();
            // Fish slots read "name | size", and the first is selected on opening.
            Assert.Contains($"button InventorySlot(Clone) \"{fish[0].prop.propName} | {fish[0].curSize}\" [selected]", screen);
            Assert.Contains($"button InventorySlot(Clone) \"{fish[1].prop.propName} | {fish[1].curSize}\"", screen);
            Assert.Contains($"text ItemDescription: {fish[0].prop.description}", screen);
            Assert.NotNull(GameWorld.Object("PreviewPivot").transform.GetChild(0));

            world.Do("select InventorySlot(Clone)#2");
            Assert.Contains($"text ItemDescription: {fish[1].prop.description}", world.Screen());

            // R switches to the bait tab and selects its first bait.
            world.Press("<Keyboard>/r");
            Assert.Contains("button InventorySlot(Clone) \"Worm\" [selected]", world.Screen());
            world.Do("click FishTab");
            Assert.Contains($"text ItemName: {fish[0].prop.propName}", world.Screen());

            world.Press("<Keyboard>/i");
            Assert.False(GameWorld.Object("InventoryPanel").activeSelf);
            Assert.Equal(PlayerState.Walking, GameWorld.Get<PlayerController>("Player").PlayerState);
        }

        [Fact]
        public void SelectingDownTheListScrollsToTheSelectionAndTheFirstScrollsBackUp()
        {
            using var world = new GameWorld().NewGame().WalkTo(0, 2);
            for (int i = 0; i < 5; i++) world.CatchFish();
            world.Press("<Keyboard>/i");
            var scroll = GameWorld.Get<ScrollRect>("ItemList");
            var view = (RectTransform)scroll.transform;
            bool InView(GameObject slot) =>
                Mathf.Abs(slot.transform.position.y - view.position.y) + ((RectTransform)slot.transform).rect.height / 2 <= view.rect.height / 2 + 1;

            // Four steps down from the first slot select the fifth.
            for (int i = 0; i < 4; i++) world.Press("<Gamepad>/dpad 0 -1");
            world.Do("wait 2");
            var slots = Engine.GameObjects.Where(g => g.name == "InventorySlot(Clone)" && g.activeInHierarchy).ToList();
            GameObject selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            Assert.Same(slots[4], selected);
            Assert.True(scroll.verticalNormalizedPosition < 1);
            Assert.True(InView(selected), $"{selected.transform.position} {scroll.verticalNormalizedPosition}");

            world.Do("select InventorySlot(Clone)#1", "wait 2");
            // A normalized position of 1 is the top of the list.
            Assert.Equal(1f, scroll.verticalNormalizedPosition, 2);
            Assert.True(InView(slots[0]));
        }

        [Fact]
        public void ClickingABaitMakesItTheCurrentBait()
        {
            using var world = new GameWorld().NewGame();
            world.Do("wait 1").Press("<Keyboard>/i").Press("<Keyboard>/r").Do("click InventorySlot(Clone)#2").Press("<Keyboard>/i");
            // The chosen bait updates the HUD icon, the pool's bait and the model shown when
            // charging.
            Assert.Equal("Shrimp icon", GameWorld.Get<Image>("CurrentBait").sprite.name);
            Assert.Equal("Shrimp", GameWorld.Field<BaitProperties>(GameWorld.Get<FishPool>("GameSystems"), "baitProperties").name);
            world.Do("press <Gamepad>/rightTrigger", "wait 0.2");
            Assert.Equal("ShrimpModel(Clone)", GameWorld.Object("BaitHolder").transform.GetChild(0).name);
        }

        [Fact]
        public void SellingTogglesFishIntoTheTotalAndYesPaysAndRemovesThem()
        {
            using var world = TwoFish();
            var fish = Inventory.FishItens.Values.ToList();
            OpenShop(world, 1);
            var total = GameWorld.Get<TMPro.TMP_Text>("TotalPrice");
            world.Do("click InventorySlot(Clone)#1", "click InventorySlot(Clone)#2");
            Assert.Equal((fish[0].GetSellValue() + fish[1].GetSellValue()).ToString(), total.text);
            // Clicking a selected fish again removes it from the total.
            world.Do("click InventorySlot(Clone)#1");
            Assert.Equal(fish[1].GetSellValue().ToString(), total.text);

            world.Do("click ConfirmStoreButton", "wait 0.5");
            // The confirmation lists only the one fish still selected.
            Assert.Single(Engine.GameObjects, g => g.name == "StoreItem(Clone)" && g.transform.childCount == 1);
            world.SkipTyping().Do("click YesButton", "wait 0.1");
            Assert.Equal(fish[1].GetSellValue(), Money);
            Assert.Contains($"text Money: {Money}", world.Screen());
            // Only the unsold fish remains.
            Assert.Equal(new[] { fish[0].inventoryId }, Inventory.FishItens.Keys);
            Assert.DoesNotContain(Engine.GameObjects, g => g.name == "StoreItem(Clone)");
        }

        [Fact]
        public void NoCancelsTheSaleAndSellingNeedsAFish()
        {
            using var world = new GameWorld().NewGame();
            world.WalkTo(-8, -2).Press("<Gamepad>/buttonSouth").SkipTyping().Do("click Option#1", "wait 0.1").SkipTyping();
            Assert.Contains("You have no fish to sell yet.", world.Screen());
            world.Do("click ConfirmButton").WalkTo(0, 2).CatchFish();
            OpenShop(world, 1).Do("click InventorySlot(Clone)#1", "click ConfirmStoreButton").SkipTyping().Do("click NoButton", "wait 0.1");
            Assert.Single(Inventory.FishItens);
            Assert.Equal(0, Money);
        }

        [Fact]
        public void BuyingAddsTheBaitsWithinTheMoney()
        {
            using var world = new GameWorld().NewGame();
            world.WalkTo(0, 2).CatchFish();
            OpenShop(world, 1).Do("click InventorySlot(Clone)#1", "click ConfirmStoreButton").SkipTyping().Do("click YesButton", "wait 0.1");
            int money = Money;
            // Slot 2 is Shrimp. Remove brings its count, and the total, to 0.
            OpenShop(world, 2).Do("select InventorySlot(Clone)#2", "click Remove");
            Assert.Equal("0", GameWorld.Get<TMPro.TMP_Text>("TotalPrice").text);
            // Shrimp costs 20. With 50 money, 2 are affordable: 3 Adds go over, confirming leaves
            // the store open, and one Remove then buys 2 for 40.
            int affordable = money / 20;
            for (int i = 0; i <= affordable; i++) world.Do("click Add");
            world.Do("click ConfirmStoreButton", "wait 0.5");
            Assert.True(GameWorld.Object("InventoryPanel").activeSelf);
            world.Do("click Remove", "click ConfirmStoreButton").SkipTyping().Do("click YesButton", "wait 0.1");
            // Shrimp starts at one in stock.
            Assert.Equal(1 + affordable, Inventory.BaitItens[11].value);
            Assert.Equal(money - 20 * affordable, Money);
        }

        [Fact]
        public void CancelClosesTheStoreAndClearsTheSelection()
        {
            using var world = new GameWorld().NewGame();
            world.WalkTo(0, 2).CatchFish();
            OpenShop(world, 1).Do("click InventorySlot(Clone)#1").Press("<Keyboard>/x");
            Assert.False(GameWorld.Object("InventoryPanel").activeSelf);
            Assert.Null(GameWorld.Field<InventoryItemUI>(GameWorld.Get<FishInventoryUI>("Inventory"), "curSelected"));
            Assert.Equal(StoreStateEnum.IDLE, GameWorld.Field<StoreStateEnum>(GameWorld.Get<StoreController>("StoreCounter"), "storeState"));
            // With the store closed, escape pauses the game by setting the time scale to 0.
            world.Press("<Keyboard>/escape");
            Assert.Equal(0f, Time.timeScale);
        }
    }
}
