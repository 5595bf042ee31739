using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FishingTests
    {
        [Fact]
        public void CatchingAFishPutsItInTheInventoryWithItsSize()
        {
            using var world = new GameWorld().NewGame();
            world.CatchFish();

            var inventory = GameWorld.Get<FishInventory>("GameSystems");
            var fish = (FishInventoryItem)inventory.FishItens.Values.Single();
            Assert.True(fish.curSize >= fish.FishProp.size);
            Assert.Contains("Fish caught", world.Screen());
            Assert.Equal(FishingState.Idle, GameWorld.Fishing.FishingState);
        }
    }
}
