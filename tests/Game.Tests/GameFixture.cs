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
        private bool initialized;

        /// <summary>
        /// Game time only moves forward across tests, as the screens' timers expect.
        /// </summary>
        public TimeSpan Now = TimeSpan.FromSeconds(1);

        public GameFixture()
        {
            thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.Start();
            Run(() => game = new TestGame());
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

        /// <summary>
        /// One frame of the real loop loads the content and shows the first splash screen.
        /// </summary>
        internal void Initialize()
        {
            if (initialized) return;
            game.RunOneFrame();
            initialized = true;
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
