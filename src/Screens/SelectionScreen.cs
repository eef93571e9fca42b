/*
 * Lets two players pick a station colour before a match, with player one also choosing a
 * difficulty. Each pass reads both pads through a 500 ms per-player delay and applies skin and
 * level changes. It then swaps textures and plays the flip cue for whatever changed. Once both
 * players are ready, it hands the chosen station and aim models and the matching boom and rocket
 * textures to game.Player1 and game.Player2, sets game.Level and the HUD colours, and arms a
 * one-second interval for the base screen. Dropping either ready flag clears that interval again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Astropong.Input;
using Astropong.GameObjects;

namespace Astropong.Screens
{
    class SelectionScreen : ScreenBase
    {
        private PlayerInputState player1Input;
        private PlayerInputState player2Input;

        /// <summary>
        /// The four skin arrays share one index: 0 blue, 1 red, 2 green, 3 yellow, matching
        /// GetHudColorFromSkin. One skin number therefore picks the station, boom, rocket, aim and
        /// HUD colour together.
        /// </summary>
        private Texture2D[] skins;
        private Texture2D[] boomSkins;
        private Texture2D[] rocketSkins;
        private Texture2D[] aimSkins;

        private Texture2D[] levelSkins;

        private StaticModel player1Station;
        private StaticModel player2Station;

        private StaticModel player1aim;
        private StaticModel player2aim;

        /// <summary>
        /// The players start on different skins, and the while loops in Update keep them different.
        /// </summary>
        private int player1skin = 0;
        private int player2skin = 1;

        private int selectedLevel = 0;

        private StaticSprite splashSprite;
        private StaticSprite levelSprite;
        private StaticSprite player1ReadySprite;
        private StaticSprite player2ReadySprite;

        private bool player1ready = false;
        private bool player2ready = false;

        private TimeSpan zero = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan selectionInterval = new TimeSpan(0, 0, 0, 0, 500);

        private TimeSpan beforeGameInterval = new TimeSpan(0, 0, 0, 1, 0);

        /// <summary>
        /// A zero value means the player may act now; any other value is the time of their last
        /// selection, which IsEnableSkinChange compares with selectionInterval.
        /// </summary>
        private TimeSpan player1justSelected = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan player2justSelected = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan player3justSelected = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan player4justSelected = new TimeSpan(0, 0, 0, 0, 0);

        private TimeSpan stationRotationInterval = new TimeSpan(0, 0, 0, 0, 10);
        /// <summary>
        /// Starts at 10 ms rather than zero, so the first isStationRotationTime call skips its
        /// first-call branch and goes straight to the interval test.
        /// </summary>
        private TimeSpan lastStationRotationTime = new TimeSpan(0, 0, 0, 0, 10);
        
        private float stationRotationSpeed = 0.01f;

        private bool isFirstRun = true;

        public SelectionScreen(AstropongGame game,
        TimeSpan interval,
        GameState currentState,
        GameState nextState)
            : base(game, interval, currentState, nextState)
        {
            // The camera belongs to the game, so this projection mode stays in effect for later
            // screens until something else changes it.
            game.Camera.ProjectionMode = CameraProjectionMode.Orthographic;

            splashSprite = new StaticSprite("splashTexture", game.GraphicsPreloader.Texture_Splash_Selection);
            this.SceneItems.Add(splashSprite);

            player1Input = game.InputManager.PlayerOne.InputState;
            player2Input = game.InputManager.PlayerTwo.InputState;

            skins = new Texture2D[4];
            skins[0] = game.GraphicsPreloader.Texture_Station_Blue;
            skins[1] = game.GraphicsPreloader.Texture_Station_Red;
            skins[2] = game.GraphicsPreloader.Texture_Station_Green;
            skins[3] = game.GraphicsPreloader.Texture_Station_Yellow;

            boomSkins = new Texture2D[4];
            boomSkins[0] = game.GraphicsPreloader.Texture_Station_Boom_Blue;
            boomSkins[1] = game.GraphicsPreloader.Texture_Station_Boom_Red;
            boomSkins[2] = game.GraphicsPreloader.Texture_Station_Boom_Green;
            boomSkins[3] = game.GraphicsPreloader.Texture_Station_Boom_Yellow;

            rocketSkins = new Texture2D[4];
            rocketSkins[0] = game.GraphicsPreloader.Texture_Rocket_Blue;
            rocketSkins[1] = game.GraphicsPreloader.Texture_Rocket_Red;
            rocketSkins[2] = game.GraphicsPreloader.Texture_Rocket_Green;
            rocketSkins[3] = game.GraphicsPreloader.Texture_Rocket_Yellow;

            levelSkins = new Texture2D[3];
            levelSkins[0] = game.GraphicsPreloader.Texture_Menu_Diff1;
            levelSkins[1] = game.GraphicsPreloader.Texture_Menu_Diff2;
            levelSkins[2] = game.GraphicsPreloader.Texture_Menu_Diff3;

            aimSkins = new Texture2D[4];
            aimSkins[0] = game.GraphicsPreloader.Texture_Aim_Blue;
            aimSkins[1] = game.GraphicsPreloader.Texture_Aim_Red;
            aimSkins[2] = game.GraphicsPreloader.Texture_Aim_Green;
            aimSkins[3] = game.GraphicsPreloader.Texture_Aim_Yellow;

            // The level sprite starts on the texture for level 0 and is swapped whenever player
            // one changes the level.
            levelSprite = new StaticSprite("level", levelSkins[selectedLevel]);
            levelSprite.Position = new Vector2(143, 372);
            this.SceneItems.Add(levelSprite);

            player1ReadySprite = new StaticSprite("player1Ready", game.GraphicsPreloader.Texture_Menu_Ready);
            player2ReadySprite = new StaticSprite("player2Ready", game.GraphicsPreloader.Texture_Menu_Ready);
            player1ReadySprite.Position = new Vector2(345, 315);
            player2ReadySprite.Position = new Vector2(720, 495);
            player1ReadySprite.Visible = false;
            player2ReadySprite.Visible = false;
            this.SceneItems.Add(player1ReadySprite);
            this.SceneItems.Add(player2ReadySprite);

            player1Station = new StaticModel("player1station", game.GraphicsPreloader.Model_Station, skins[player1skin]);
            player2Station = new StaticModel("player1station", game.GraphicsPreloader.Model_Station, skins[player2skin]);

            player1aim = new StaticModel("player1 aim", game.GraphicsPreloader.Model_Aim, aimSkins[player1skin]);
            player2aim = new StaticModel("player2 aim", game.GraphicsPreloader.Model_Aim, aimSkins[player2skin]);


            player1Station.Scale = new Vector3 (0.8f, 0.8f, 0.8f);
            player2Station.Scale = new Vector3(0.8f, 0.8f, 0.8f);

            // Both stations are tilted by -π/2 about X and turned by π about Y, and player two
            // gets an extra π about Z, so its model is turned half a turn relative to player
            // one's.
            player1Station.Rotation.X = (float) -Math.PI / 2.0f;
            player2Station.Rotation.X = (float)-Math.PI / 2.0f;

            player2Station.Rotation.Z = (float)Math.PI;

            player1Station.Rotation.Y = (float)Math.PI;
            player2Station.Rotation.Y = (float)Math.PI;


            player1Station.Position = new Vector3(-185, 0, 170);
            player2Station.Position = new Vector3(195, 0, -10);

            this.SceneItems.Add(player1Station);
            this.SceneItems.Add(player2Station);
        }

        public override GameState Update(GameTime gameTime)
        {
            // On the first pass both selection stamps are set to now, so neither pad is read for
            // the next 500 ms and a button still held from the previous screen cannot change a
            // skin or mark a player ready straight away.
            if (isFirstRun)
            {
                player1justSelected = gameTime.TotalGameTime;
                player2justSelected = gameTime.TotalGameTime;
                isFirstRun = false;
            }

            // Both stations spin by 0.01 radians per step, at most once every 10 ms, in opposite
            // directions.
            if (isStationRotationTime(gameTime))
            {
                player1Station.Rotation.Z += stationRotationSpeed;
                player2Station.Rotation.Z -= stationRotationSpeed;
            }

            // Snapshots are taken before input is read. Comparing against them after both players
            // are handled plays one flip cue per change and updates textures only when needed.
            int prevSkin1 = player1skin;
            int prevSkin2 = player2skin;
            int prevLevel = selectedLevel;

            // The delay gates the ready, cancel and Back buttons as well as selection. Only skin
            // and level changes restamp the timer, though, so those three buttons are read every
            // pass once the delay has run out.
            if (IsEnableSkinChange(PlayerIndex.One, gameTime.TotalGameTime))
            {
                if (player1ready == false)
                {
                    if (player1Input.UpPressed)
                    {
                        // The loop skips the other player's skin. With player one on 0 and player
                        // two on 1, Up takes player one to 1, sees the clash and moves on to 2;
                        // Down from 2 likewise goes to 1 and then 0.
                        player1skin = GetNextSkin(player1skin);
                        while (player1skin == player2skin) player1skin = GetNextSkin (player1skin);
                        player1justSelected = gameTime.TotalGameTime;
                    }

                    if (player1Input.DownPressed)
                    {
                        player1skin = GetPreviousSkin(player1skin);
                        while (player1skin == player2skin) player1skin = GetPreviousSkin(player1skin);
                        player1justSelected = gameTime.TotalGameTime;
                    }

                    if (player1Input.RightPressed)
                    {
                        // Only player one can change the difficulty; Right wraps from 2 to 0, and
                        // Left wraps from 0 to 2.
                        selectedLevel++;
                        if (selectedLevel > 2) selectedLevel = 0;
                        levelSprite.Texture = levelSkins[selectedLevel];
                        player1justSelected = gameTime.TotalGameTime;
                    }

                    if (player1Input.LeftPressed)
                    {
                        selectedLevel--;
                        if (selectedLevel < 0) selectedLevel = 2;
                        levelSprite.Texture = levelSkins[selectedLevel];
                        player1justSelected = gameTime.TotalGameTime;
                    }
                }

                // Setting ready also blocks this player's skin and level changes on later passes,
                // since those sit behind the ready check; B clears it.
                if (player1Input.StartPressed || player1Input.APressed)
                {
                    player1ready = true;
                }

                if (player1Input.BPressed)
                {
                    player1ready = false;
                }

                // Back leaves at once, before textures, sounds or the base Update are handled for
                // this pass.
                if (player1Input.BackPressed)
                {
                    return GameState.MainMenu;
                }
            }

            // Player two mirrors player one but has no level controls.
            if (IsEnableSkinChange(PlayerIndex.Two, gameTime.TotalGameTime))
            {
                if (player2ready == false)
                {
                    if (player2Input.UpPressed)
                    {
                        player2skin = GetNextSkin(player2skin);
                        while (player1skin == player2skin) player2skin = GetNextSkin(player2skin);
                        player2justSelected = gameTime.TotalGameTime;
                    }

                    if (player2Input.DownPressed)
                    {
                        player2skin = GetPreviousSkin(player2skin);
                        while (player1skin == player2skin) player2skin = GetPreviousSkin(player2skin);
                        player2justSelected = gameTime.TotalGameTime;
                    }
                }

                if (player2Input.StartPressed || player2Input.APressed)
                {
                    player2ready = true;
                }

                if (player2Input.BPressed)
                {
                    player2ready = false;
                }

                if (player2Input.BackPressed)
                {
                    return GameState.MainMenu;
                }
            }

            // A change updates the station and aim models straight away; the boom and rocket
            // textures are only read from their arrays once both players are ready.
            if (prevSkin1 != player1skin)
            {
                game.XActEngine.PlayCue(SoundSystem.Sounds.MENU_FLIP);

                player1Station.texture = skins[player1skin];

                player1aim.texture = aimSkins[player1skin];
            }

            if (prevSkin2 != player2skin)
            {
                game.XActEngine.PlayCue(SoundSystem.Sounds.MENU_FLIP);

                player2Station.texture = skins[player2skin];

                player2aim.texture = aimSkins[player2skin];
            }

            if (prevLevel != selectedLevel)
            {
                game.XActEngine.PlayCue(SoundSystem.Sounds.MENU_FLIP);
            }

            player1ReadySprite.Visible = player1ready;
            player2ReadySprite.Visible = player2ready;

            if (player1ready && player2ready)
            {
                game.Player1.Station = player1Station;
                game.Player2.Station = player2Station;

                game.Player1.BoomTexture = boomSkins[player1skin];
                game.Player2.BoomTexture = boomSkins[player2skin];

                game.Player1.RocketTexture = rocketSkins[player1skin];
                game.Player2.RocketTexture = rocketSkins[player2skin];

                game.Player1.Aim = player1aim;
                game.Player2.Aim = player2aim;

                // Earth is set first as a fallback, then replaced according to selectedLevel,
                // which stays in 0 to 2.
                game.Level = Level.Earth;

                if (selectedLevel == 0) game.Level = Level.Earth;
                if (selectedLevel == 1) game.Level = Level.Mars;
                if (selectedLevel == 2) game.Level = Level.Jupiter;

                game.HUD.Color_Player1 = GetHudColorFromSkin(player1skin);
                game.HUD.Color_Player2 = GetHudColorFromSkin(player2skin);

                // The interval is armed only while it is still zero, so timeStarted keeps the
                // moment both players first became ready instead of moving forward every pass.
                if (this.interval == zero)
                {
                    timeStarted = gameTime.TotalGameTime;
                    this.interval = beforeGameInterval;
                }
            }
            else
            {
                // Any pass where either player is not ready clears both values, so dropping out
                // cancels the armed interval and the next full ready starts it afresh.
                timeStarted = this.zero;
                interval = zero;
            }

            return base.Update(gameTime);
        }

        /// <summary>
        /// Follows the same index order as the skin arrays; any value other than 0, 1 or 2 maps to
        /// yellow.
        /// </summary>
        private HudColor GetHudColorFromSkin(int skin)
        {
            switch (skin)
            {
                case 0: return HudColor.Blue;
                case 1: return HudColor.Red;
                case 2: return HudColor.Green;
                default: return HudColor.Yellow;
            }
        }

        /// <summary>
        /// Wraps on skins.Length, so with four skins 3 goes to 0.
        /// </summary>
        private int GetNextSkin(int currentSkin)
        {
            currentSkin++;
            if (currentSkin > skins.Length - 1)
            {
                currentSkin = 0;
            }
            return currentSkin;
        }

        /// <summary>
        /// Wraps the other way: 0 goes to 3.
        /// </summary>
        private int GetPreviousSkin(int currentSkin)
        {
            currentSkin--;
            if (currentSkin < 0)
            {
                currentSkin = skins.Length - 1;
            }
            return currentSkin;
        }

        /// <summary>
        /// Returns true when the player has no pending stamp, or when more than selectionInterval
        /// has passed, in which case the stamp is cleared to zero. Example: a selection at 1000 ms
        /// blocks that player up to and including 1500 ms, and a call at 1501 ms returns true.
        /// </summary>
        private bool IsEnableSkinChange(PlayerIndex player, TimeSpan realGameTime)
        {
            if (player == PlayerIndex.One)
            {
                if (player1justSelected == zero) return true;
                if (realGameTime > player1justSelected + selectionInterval)
                {
                    player1justSelected = zero;
                    return true;
                }
                return false;
            }

            if (player == PlayerIndex.Two)
            {
                if (player2justSelected == zero) return true;
                if (realGameTime > player2justSelected + selectionInterval)
                {
                    player2justSelected = zero;
                    return true;
                }
                return false;
            }

            if (player == PlayerIndex.Three)
            {
                if (player3justSelected == zero) return true;
                if (realGameTime > player3justSelected + selectionInterval) 
                {
                    player3justSelected = zero;
                    return true; 
                }
                return false;
            }

            if (player == PlayerIndex.Four)
            {
                if (player4justSelected == zero) return true;
                if (realGameTime > player4justSelected + selectionInterval)
                {
                    player4justSelected = zero;
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// A zero mark is stamped and allowed at once. Otherwise a step is allowed when 10 ms have
        /// passed since the mark, which then moves to now. Example: with the mark at 40 ms, a call
        /// at 45 ms is refused and one at 50 ms is allowed.
        /// </summary>
        private bool isStationRotationTime(GameTime gameTime)
        {
            if (lastStationRotationTime == zero)
            {
                lastStationRotationTime = gameTime.TotalGameTime;
                return true;
            }
            if (lastStationRotationTime + stationRotationInterval > gameTime.TotalGameTime)
            {
                return false;
            }
            else
            {
                lastStationRotationTime = gameTime.TotalGameTime;
                return true;
            }
        }
    }
}
