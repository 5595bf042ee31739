/*
 * Starts a new game, holds the gamepad's left stick forward for half a second, and expects the
 * player's z to grow by more than 1.5.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameThenHoldingTheStickForwardWalksThePlayerForward()
        {
            using var world = new GameWorld().NewGame();
            float before = GameWorld.Object("Player").transform.position.z;

            world.Do("press <Gamepad>/leftStick 0 1", "wait 0.5", "release <Gamepad>/leftStick");

            Assert.True(GameWorld.Object("Player").transform.position.z > before + 1.5f);
        }
    }
}
