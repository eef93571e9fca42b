/*
 * Drives the shared game through every screen on the fixture's thread and checks state, scene
 * items, sounds and drawn pixels. The game and its clock carry over between tests, so each test
 * first builds a fresh screen with Show or StartMatch. Step injects the keys it is given, while
 * Tick runs the game's own Update with the real keyboard. Private state such as cues, the audio
 * engine's active cues and the exit flag is read through reflection. Pixels read back from the
 * last drawn frame are compared with a texture's middle texel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Astropong;
using Astropong.GameObjects;
using Astropong.Preload;
using Astropong.Screens;
using Astropong.SoundSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each part of the game, played through the real game with its content.
    /// </summary>
    [Collection("game")]
    public class PlayThroughTests
    {
        /// <summary>
        /// Shared across the whole "game" collection, so its Now and the game's screens persist
        /// from test to test.
        /// </summary>
        private readonly GameFixture fixture;

        public PlayThroughTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        private AstropongGame Game { get { return fixture.Game; } }
        private GraphicsPreloader Preloader { get { return fixture.Game.GraphicsPreloader; } }

        private static TimeSpan Ms(int milliseconds)
        {
            return GameFixture.Milliseconds(milliseconds);
        }

        /// <summary>
        /// Reads a private Cue field of XActEngine by name, such as "Music_Menu". A renamed field
        /// makes GetField return null, which then fails on GetValue.
        /// </summary>
        private Cue Music(string field)
        {
            return (Cue)typeof(XActEngine).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.XActEngine);
        }

        /// <summary>
        /// The cues that MonoGame's audio engine holds as active and that are playing now.
        /// </summary>
        private Cue[] PlayingCues()
        {
            object engine = typeof(XActEngine).GetField("audioEngine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.XActEngine);
            // Only cues whose IsPlaying is true are returned.
            return ((List<Cue>)typeof(AudioEngine).GetField("ActiveCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(engine)).Where(c => c.IsPlaying).ToArray();
        }

        /// <summary>
        /// Reads one pixel of the frame just drawn.
        /// </summary>
        private Color Pixel(int x, int y)
        {
            // Reads the back buffer, so call it right after a frame has been drawn by Step or
            // Tick.
            Color[] pixel = new Color[1];
            Game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        private static Color Texel(Texture2D texture)
        {
            Color[] pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);
            // Takes the middle element of the row-major array: for a 4 by 4 texture that is index
            // 8, which is row 2, column 0.
            return pixels[pixels.Length / 2];
        }

        [Fact]
        public void StartShowsBothSplashScreensThenTheMainMenuWithMusic()
        {
            // Assertion failures inside are caught on the game thread and rethrown by Run,
            // wrapped.
            fixture.Run(() =>
            {
                fixture.Show(GameState.Splash_JF);
                // The first update starts the screen's timer, so after 4900 ms more the 5 s splash
                // is still showing, and the next 100 ms reaches it.
                fixture.Tick(Ms(10));
                fixture.Tick(Ms(4900));
                Assert.Equal(GameState.Splash_JF, fixture.State);
                Assert.True(Music("Music_Menu").IsPlaying);
                fixture.Tick(Ms(100));
                Assert.Equal(GameState.Splash_Function, fixture.State);
                // The SplashScreen adds its sprite as the first scene item.
                Assert.Equal(Preloader.Texture_Splash_Function, ((StaticSprite)fixture.Screen.SceneItems[0]).Texture);
                fixture.Tick(Ms(10));
                fixture.Tick(Ms(5000));
                Assert.Equal(GameState.MainMenu, fixture.State);
                Assert.True(Music("Music_Menu").IsPlaying);
                // 512, 384 is the centre of the 1024 by 768 frame.
                Assert.Equal(Texel(Preloader.Texture_MainMenu), Pixel(512, 384));

                // A sprite is drawn tinted by its modulation colour.
                ((StaticSprite)fixture.Screen.SceneItems[0]).ModulationColor = new Color(255, 0, 0);
                fixture.Tick(Ms(10));
                // Tinting by pure red keeps the texel's red channel and zeroes green and blue.
                Assert.Equal(new Color(Texel(Preloader.Texture_MainMenu).R, 0, 0), Pixel(512, 384));
            });
        }

        [Fact]
        public void MainMenuStartOpensSelectionAndBackEndsTheGame()
        {
            fixture.Run(() =>
            {
                fixture.Show(GameState.MainMenu);
                // Input is ignored for the first 500 ms.
                fixture.Step(Ms(10), Keys.Enter);
                // The delay counts from the first step, so Enter at 410 ms is ignored and at 610
                // ms is taken.
                fixture.Step(Ms(400), Keys.Enter);
                Assert.Equal(GameState.MainMenu, fixture.State);
                fixture.Step(Ms(200), Keys.Enter);
                Assert.Equal(GameState.Selection, fixture.State);

                fixture.Show(GameState.MainMenu);
                fixture.Step(Ms(10));
                // LeftControl, player two's A here, opens the selection as well.
                fixture.Step(Ms(600), Keys.LeftControl);
                Assert.Equal(GameState.Selection, fixture.State);

                fixture.Show(GameState.MainMenu);
                fixture.Step(Ms(10));
                // MonoGame's private _shouldExit flag shows an exit request without closing the
                // window.
                FieldInfo shouldExit = typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.False((bool)shouldExit.GetValue(Game));
                fixture.Step(Ms(600), Keys.Q);
                Assert.True((bool)shouldExit.GetValue(Game));
                // Reset so the shared game keeps running for later tests.
                shouldExit.SetValue(Game, false);
            });
        }

        [Fact]
        public void SelectionPicksSkinsAndDifficultyAndStartsTheMatchWhenBothAreReady()
        {
            fixture.Run(() =>
            {
                fixture.Show(GameState.Selection);
                // Captured before any input: the two station models in scene order, the difficulty
                // sprite showing Diff1 and the two Ready sprites.
                StaticModel[] stations = fixture.Screen.SceneItems.OfType<StaticModel>().ToArray();
                StaticSprite level = fixture.Screen.SceneItems.OfType<StaticSprite>().First(s => s.Texture == Preloader.Texture_Menu_Diff1);
                StaticSprite[] ready = fixture.Screen.SceneItems.OfType<StaticSprite>().Where(s => s.Texture == Preloader.Texture_Menu_Ready).ToArray();
                fixture.Step(Ms(10));

                // Player one goes up from blue, past player two's red, to green; player two goes
                // down from red to blue.
                fixture.Step(Ms(600), Keys.Up, Keys.S);
                Assert.Equal(Preloader.Texture_Station_Green, stations[0].texture);
                Assert.Equal(Preloader.Texture_Station_Blue, stations[1].texture);

                fixture.Step(Ms(600), Keys.Right);
                Assert.Equal(Preloader.Texture_Menu_Diff2, level.Texture);

                // RightControl acts as player one's A and shows player one's ready mark;
                // RightShift, as B, hides it.
                fixture.Step(Ms(600), Keys.RightControl);
                Assert.True(ready[0].Visible);
                Assert.False(ready[1].Visible);
                fixture.Step(Ms(600), Keys.RightShift);
                Assert.False(ready[0].Visible);

                // Enter and E press both players' Start, as StartMatch does.
                fixture.Step(Ms(600), Keys.Enter, Keys.E);
                Assert.True(ready[0].Visible && ready[1].Visible);
                // The match starts 1 s after both are ready: at 900 ms the screen is still on
                // Selection, and at 1000 ms it switches.
                fixture.Step(Ms(900));
                Assert.Equal(GameState.Selection, fixture.State);
                fixture.Step(Ms(100));
                Assert.Equal(GameState.Play, fixture.State);

                // The very model shown on the selection screen is handed to the play screen.
                Assert.Same(stations[0], Game.Player1.Station);
                Assert.Equal(Preloader.Texture_Rocket_Green, Game.Player1.RocketTexture);
                Assert.Equal(Preloader.Texture_Station_Boom_Blue, Game.Player2.BoomTexture);
                Assert.Equal(Preloader.Texture_Aim_Green, Game.Player1.Aim.texture);
                Assert.Equal(HudColor.Green, Game.HUD.Color_Player1);
                Assert.Equal(HudColor.Blue, Game.HUD.Color_Player2);
                // One step right (Diff2) gives Mars; two steps give the Jupiter skybox in the next
                // test.
                Assert.Equal(Level.Mars, Game.Level);

                fixture.Show(GameState.Selection);
                fixture.Step(Ms(10));
                // Escape on the selection screen returns to the main menu.
                fixture.Step(Ms(600), Keys.Escape);
                Assert.Equal(GameState.MainMenu, fixture.State);
            });
        }

        [Fact]
        public void PlaySpawnsWavesOrbitsTurnsFiresAndHandlesHits()
        {
            fixture.Run(() =>
            {
                PlayScreen play = fixture.StartMatch(2);
                Assert.Equal(Preloader.Texture_Skybox_Jupiter_Top, play.SceneItems.OfType<SkyBox>().Single().texture_top);
                // At this difficulty a wave has 15 asteroids and MAXAMMO is 100; at difficulty 0
                // it is 5 and 200.
                Assert.Equal(15, play.SceneItems.OfType<Asteroid>().Count());
                Assert.Equal(100, Game.MAXAMMO);
                Assert.True(Music("Music_Game").IsPlaying);

                // The next wave comes 5 s after the first.
                fixture.Step(Ms(4900));
                // Asteroids of the second wave are told apart by a spawnID above 15.
                Assert.Equal(0, play.SceneItems.OfType<Asteroid>().Count(a => a.spawnID > 15));
                fixture.Step(Ms(100));
                Assert.Equal(15, play.SceneItems.OfType<Asteroid>().Count(a => a.spawnID > 15));
                // Parks every asteroid at one point, apart from the positions the hits below use.
                foreach (Asteroid asteroid in play.SceneItems.OfType<Asteroid>()) asteroid.Position = new Vector3(60, 0, 45);

                // The stations orbit; Up turns player one's aim by one degree more than player two's.
                StaticModel station1 = Game.Player1.Station, station2 = Game.Player2.Station;
                Vector3 position = station1.Position;
                float turn1 = station1.Rotation.Y, turn2 = station2.Rotation.Y;
                fixture.Step(Ms(20), Keys.Up);
                Assert.NotEqual(position, station1.Position);
                // Both stations orbit in the same step, so subtracting player two's turn leaves
                // only the extra degree, about 0.01745 radians, checked to 4 decimals.
                Assert.Equal(MathHelper.ToRadians(1), (station1.Rotation.Y - turn1) - (station2.Rotation.Y - turn2), 4);
                Assert.Equal(station1.Rotation, Game.Player1.Aim.Rotation);

                // A fires a rocket from a loaded one; one reloads a second later.
                fixture.Step(Ms(20), Keys.RightControl);
                Rocket rocket = play.SceneItems.OfType<Rocket>().Single();
                // One shot takes ammo from 100 to 99 and loaded rockets from 5 to 4.
                Assert.Equal(99, Game.Player1.Ammo);
                Assert.Equal(4, Game.Player1.RocketsAvailable);
                // Rocket icons sit 33 px apart from x 68: x 182 is inside the fourth icon, still
                // drawn, and x 215 is inside the fifth, now empty. Player one keeps the default
                // blue skin here.
                Assert.Equal(Texel(Preloader.Texture_HUD_RocketBlue), Pixel(68 + 3 * 33 + 15, 740));
                Assert.NotEqual(Texel(Preloader.Texture_HUD_RocketBlue), Pixel(68 + 4 * 33 + 15, 740));
                Assert.Equal(Texel(Preloader.Texture_HUD_LineBlue), Pixel(70, 680));
                // Player two's life line starts at x 758, in red, the default for player two.
                Assert.Equal(Texel(Preloader.Texture_HUD_LineRed), Pixel(758 + 60, 680));
                Assert.Equal(Texel(Preloader.Texture_HUD_LineAmmo), Pixel(70, 717));
                fixture.Step(Ms(1000));
                // A second later the spent rocket is reloaded.
                Assert.Equal(5, Game.Player1.RocketsAvailable);

                // StopCue stops the sound that PlayCue started.
                Game.XActEngine.PlayCue(Sounds.FIRE);
                Assert.Contains(PlayingCues(), c => c.Name == Sounds.FIRE);
                Game.XActEngine.StopCue(Sounds.FIRE, AudioStopOptions.Immediate);
                Assert.DoesNotContain(PlayingCues(), c => c.Name == Sounds.FIRE);

                // A rocket hitting an asteroid deflects it with an explosion and is gone.
                Asteroid[] asteroids = play.SceneItems.OfType<Asteroid>().ToArray();
                // Placing the rocket and asteroid on the same point forces a hit on the next step.
                rocket.Position = asteroids[0].Position = new Vector3(0, 0, 20);
                Vector3 heading = asteroids[0].Heading;
                fixture.Step(Ms(20));
                Assert.DoesNotContain(rocket, play.SceneItems);
                Assert.NotEqual(heading, asteroids[0].Heading);
                Assert.Single(play.SceneItems.OfType<Explosion>());

                // Two asteroids that meet bounce off each other.
                asteroids[1].Position = asteroids[2].Position = new Vector3(0, 0, -20);
                Vector3 heading1 = asteroids[1].Heading, heading2 = asteroids[2].Heading;
                fixture.Step(Ms(20));
                Assert.NotEqual(heading1, asteroids[1].Heading);
                Assert.NotEqual(heading2, asteroids[2].Heading);

                // An asteroid hitting a station costs 5 x (level + 1) life.
                asteroids[3].Position = station2.Position;
                fixture.Step(Ms(20));
                // Life starts at 100, so a level 0 asteroid leaves 95 and a level 1 leaves 90.
                Assert.Equal(100 - 5 * (asteroids[3].Level + 1), Game.Player2.Life);
                Assert.DoesNotContain(asteroids[3], play.SceneItems);
                // The station hit adds a second explosion beside the rocket's.
                Assert.Equal(2, play.SceneItems.OfType<Explosion>().Count());
            });
        }

        [Fact]
        public void LosingStationBreaksUpAndGameOverLeadsToANewMatch()
        {
            fixture.Run(() =>
            {
                PlayScreen play = fixture.StartMatch(0);
                Assert.Equal(5, play.SceneItems.OfType<Asteroid>().Count());
                Assert.Equal(200, Game.MAXAMMO);

                // With 5 life, any station hit, which costs at least 5, ends the match.
                Game.Player1.Life = 5;
                Asteroid asteroid = play.SceneItems.OfType<Asteroid>().First();
                asteroid.Position = Game.Player1.Station.Position;
                fixture.Step(Ms(20));
                Assert.Equal(GameOver.Looser, Game.Player1.Status);
                Assert.Equal(GameOver.Winner, Game.Player2.Status);
                Assert.False(Game.Player1.Station.Visible);
                Assert.Single(play.SceneItems.OfType<Explosion>());

                // Firing is over for both.
                fixture.Step(Ms(20), Keys.LeftControl);
                // LeftControl, player two's A, adds no rocket once the match is over.
                Assert.Empty(play.SceneItems.OfType<Rocket>());

                fixture.Step(Ms(9900));
                Assert.Equal(GameState.Play, fixture.State);
                fixture.Step(Ms(100));
                // The play screen leaves about 10 s after the loss: 9920 ms is still Play, and
                // 10020 ms is GameOver.
                Assert.Equal(GameState.GameOver, fixture.State);
                // 256 and 768 are the centres of the left and right halves, for player one and
                // player two.
                Assert.Equal(Texel(Preloader.Texture_GameOver_Looser), Pixel(256, 384));
                Assert.Equal(Texel(Preloader.Texture_GameOver_Winner), Pixel(768, 384));

                // The first step starts the 500 ms delay, so E is ignored now and taken 600 ms
                // later.
                fixture.Step(Ms(10), Keys.E);
                Assert.Equal(GameState.GameOver, fixture.State);
                fixture.Step(Ms(600), Keys.E);
                Assert.Equal(GameState.Selection, fixture.State);

                fixture.StartMatch(1);
                Assert.Equal(GameState.Play, fixture.State);
                // A new match resets life, status and station visibility from the previous one.
                Assert.Equal(100, Game.Player1.Life);
                Assert.Equal(GameOver.None, Game.Player1.Status);
                Assert.True(Game.Player1.Station.Visible);
            });
        }

        [Fact]
        public void ExplosionLivesUntilItsLongestParticleLifeHasPassed()
        {
            fixture.Run(() =>
            {
                // Built on its own, outside any screen, so only Boom and Update drive it.
                Explosion explosion = new Explosion(Game, ExplosionType.Rocket);
                TimeSpan boom = fixture.Now;
                explosion.Boom(new GameTime(boom, TimeSpan.Zero));
                // The smoke trail's particles live 3 s, longer than the 2 s of the fire.
                explosion.Update(new GameTime(boom + Ms(2990), TimeSpan.Zero));
                Assert.True(explosion.Living);
                // At exactly 3000 ms endTime is reached, and the >= check ends Living.
                explosion.Update(new GameTime(boom + Ms(3000), TimeSpan.Zero));
                Assert.False(explosion.Living);
                // Releases the particle systems' effects and blend states, which no screen will
                // dispose of here.
                explosion.Dispose();
            });
        }
    }
}
