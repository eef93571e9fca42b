using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Astropong;
using Astropong.Screens;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The real game, built once and driven from one thread of its own, since its window and
    /// graphics context belong to the thread that made them.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private readonly Thread thread;
        private TestGame game;

        /// <summary>
        /// Game time only moves forward across tests, as the screens' timers expect.
        /// </summary>
        public TimeSpan Now = TimeSpan.FromSeconds(1);

        public GameFixture()
        {
            thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            Run(() =>
            {
                game = new TestGame();
                // Full screen needs a window manager; a plain window of the same size serves the
                // tests. The drawing surface takes the new size once frames are presented.
                game.Graphics.IsFullScreen = false;
                Color[] corner = new Color[1];
                for (int frame = 0; frame < 200 && corner[0].A == 0; frame++)
                {
                    game.RunOneFrame();
                    Thread.Sleep(10);
                    game.DrawFrame(new GameTime());
                    game.GraphicsDevice.GetBackBufferData(new Rectangle(1023, 767, 1, 1), corner, 0, 1);
                }
            });
        }

        internal AstropongGame Game { get { return game; } }

        internal void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
                done.Wait();
            }
            if (error != null) throw new Exception("on the game thread", error);
        }

        internal ScreenBase Screen { get { return (ScreenBase)Field("screen").GetValue(game); } }
        internal GameState State { get { return (GameState)Field("currentState").GetValue(game); } }

        /// <summary>
        /// Advances the clock and runs one frame as AstropongGame.Update and Draw do, but with
        /// the given keys held instead of the real keyboard.
        /// </summary>
        internal void Step(TimeSpan elapsed, params Keys[] keys)
        {
            Now += elapsed;
            GameTime gameTime = new GameTime(Now, elapsed);
            game.KeyState = new KeyboardState(keys);
            game.InputManager.Update();
            ChangeState(Screen.Update(gameTime));
            game.XActEngine.Update();
            game.DrawFrame(gameTime);
        }

        /// <summary>
        /// Advances the clock and runs one frame of the game's own Update and Draw, which read
        /// the real keyboard.
        /// </summary>
        internal void Tick(TimeSpan elapsed)
        {
            Now += elapsed;
            GameTime gameTime = new GameTime(Now, elapsed);
            game.UpdateFrame(gameTime);
            game.DrawFrame(gameTime);
        }

        /// <summary>
        /// Walks the selection screen into a new match: player one moves the difficulty right
        /// level times, then both players press Start.
        /// </summary>
        internal PlayScreen StartMatch(int level)
        {
            Show(GameState.Selection);
            Step(Milliseconds(10));
            for (int i = 0; i < level; i++) Step(Milliseconds(600), Keys.Right);
            Step(Milliseconds(600), Keys.Enter, Keys.E);
            Step(TimeSpan.FromSeconds(1));
            Step(Milliseconds(10));
            return (PlayScreen)Screen;
        }

        internal static TimeSpan Milliseconds(int milliseconds)
        {
            return TimeSpan.FromMilliseconds(milliseconds);
        }

        internal void ChangeState(GameState state)
        {
            typeof(AstropongGame).GetMethod("ChangeState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { state });
        }

        /// <summary>
        /// Builds a fresh screen of the given state, through another one if it is showing now.
        /// </summary>
        internal void Show(GameState state)
        {
            if (State == state) ChangeState(state == GameState.MainMenu ? GameState.Splash_JF : GameState.MainMenu);
            ChangeState(state);
        }

        private static FieldInfo Field(string name)
        {
            return typeof(AstropongGame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Dispose()
        {
            Run(() => game.Dispose());
            work.CompleteAdding();
            thread.Join();
        }

        private class TestGame : AstropongGame
        {
            public void UpdateFrame(GameTime gameTime)
            {
                Update(gameTime);
            }

            public void DrawFrame(GameTime gameTime)
            {
                Draw(gameTime);
            }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
