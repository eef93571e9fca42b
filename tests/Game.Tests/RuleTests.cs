/*
 * xUnit tests that drive a shared game fixture to check four rules: how a player input handler
 * turns held keys into its input state, when a screen timer hands on to the next state, how
 * rockets reload and need ammo to fire, and whether a key map survives a save and load through a
 * file. The game-based tests run their bodies through fixture.Run and read or change state on
 * fixture.Game, while the key map test needs only a temporary file.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Astropong;
using Astropong.GameObjects;
using Astropong.Input;
using Astropong.Screens;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection share one GameFixture instance and are not run in
    /// parallel with each other.
    /// </summary>
    [Collection("game")]
    public class RuleTests
    {
        private readonly GameFixture fixture;

        public RuleTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void InputHandlerMapsHeldKeysOfEnabledKeyboardIntoTheSameState()
        {
            fixture.Run(() =>
            {
                AstropongGame game = fixture.Game;
                PlayerInputHandler handler = new PlayerInputHandler(game, PlayerIndex.Two);
                // ClearAll runs before the two assignments so that only LeftControl and W are
                // bound, which lets the later asserts expect every other flag to stay false.
                handler.InputKeyMap.ClearAll();
                handler.InputKeyMap.A = Keys.LeftControl;
                handler.InputKeyMap.Up = Keys.W;
                handler.EnableKeyboard = true;
                PlayerInputState state = handler.InputState;

                // The handler is expected to read game.KeyState on Update, so setting it here
                // stands in for real held keys.
                game.KeyState = new KeyboardState(Keys.LeftControl, Keys.W);
                handler.Update();
                // Assert.Same requires Update to refill the existing state object rather than
                // replace it, so a reference taken earlier stays current.
                Assert.Same(state, handler.InputState);
                Assert.True(state.APressed && state.UpPressed);
                Assert.False(state.BPressed || state.StartPressed || state.BackPressed || state.DownPressed || state.LeftPressed || state.RightPressed);

                // Released keys clear their flags again.
                game.KeyState = new KeyboardState(Keys.W);
                handler.Update();
                Assert.False(state.APressed);
                Assert.True(state.UpPressed);

                // An unmapped button (Keys.None) never reads as held.
                game.KeyState = new KeyboardState(Keys.None);
                handler.Update();
                Assert.False(state.BPressed || state.StartPressed);

                // A disabled keyboard gives nothing, and a disabled gamepad is not read.
                handler.EnableKeyboard = false;
                // Both sources are switched off, so the held LeftControl and W set below must not
                // raise any flag.
                handler.EnableGamePad = false;
                game.KeyState = new KeyboardState(Keys.LeftControl, Keys.W);
                handler.Update();
                Assert.False(state.APressed || state.UpPressed);
            });
        }

        [Fact]
        public void ScreenTimerStaysWithoutIntervalAndHandsOnNextStateOnceItPassed()
        {
            fixture.Run(() =>
            {
                ScreenBase untimed = new ScreenBase(fixture.Game, TimeSpan.Zero, GameState.MainMenu, GameState.Splash_JF);
                // With a zero interval the screen keeps returning its first state, here MainMenu,
                // even at 100 seconds.
                Assert.Equal(GameState.MainMenu, untimed.Update(new GameTime(TimeSpan.FromSeconds(100), TimeSpan.Zero)));

                ScreenBase timed = new ScreenBase(fixture.Game, TimeSpan.FromSeconds(5), GameState.Splash_JF, GameState.Splash_Function);
                // The first Update at 10 s starts the count. At 14.9 s only 4.9 s have passed, so
                // the state is still Splash_JF. At 15 s the full 5 s have passed and the update
                // returns Splash_Function.
                Assert.Equal(GameState.Splash_JF, timed.Update(new GameTime(TimeSpan.FromSeconds(10), TimeSpan.Zero)));
                Assert.Equal(GameState.Splash_JF, timed.Update(new GameTime(TimeSpan.FromSeconds(14.9), TimeSpan.Zero)));
                Assert.Equal(GameState.Splash_Function, timed.Update(new GameTime(TimeSpan.FromSeconds(15), TimeSpan.Zero)));
            });
        }

        [Fact]
        public void RocketsReloadOncePerSecondOnlyUpToTheAmmoLeftAndNeedAmmoToFire()
        {
            fixture.Run(() =>
            {
                AstropongGame game = fixture.Game;
                PlayScreen play = fixture.StartMatch(0);
                game.Player1.Ammo = 2;
                game.Player1.RocketsAvailable = 0;
                // At 1 s one rocket is expected. After another 0.5 s there is still one, and after
                // 0.5 s plus 1 s more there are two, the same as Ammo.
                fixture.Step(TimeSpan.FromSeconds(1));
                Assert.Equal(1, game.Player1.RocketsAvailable);
                fixture.Step(TimeSpan.FromMilliseconds(500));
                Assert.Equal(1, game.Player1.RocketsAvailable);
                fixture.Step(TimeSpan.FromMilliseconds(500));
                fixture.Step(TimeSpan.FromSeconds(1));
                Assert.Equal(2, game.Player1.RocketsAvailable);

                game.Player1.Ammo = 0;
                // With Ammo at 0, one 20 ms step with RightControl held must add no Rocket to the
                // scene.
                fixture.Step(TimeSpan.FromMilliseconds(20), Keys.RightControl);
                Assert.Empty(play.SceneItems.OfType<Rocket>());
            });
        }

        [Fact]
        public void KeyMapSurvivesSaveAndLoad()
        {
            // GetTempFileName creates the file, and the finally block deletes it even when an
            // assert fails.
            string file = Path.GetTempFileName();
            try
            {
                PlayerInputKeys keys = new PlayerInputKeys();
                keys.ClearAll();
                keys.Start = Keys.E;
                keys.LeftShoulder = Keys.Tab;
                keys.Save(file);

                PlayerInputKeys loaded = PlayerInputKeys.Load(file);
                Assert.Equal(Keys.E, loaded.Start);
                Assert.Equal(Keys.Tab, loaded.LeftShoulder);
                // A was cleared and never set, so it has to load back as Keys.None.
                Assert.Equal(Keys.None, loaded.A);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
