/*
 * Runs the main two-player match. Each Update spawns asteroid waves on a timer, refills rocket
 * slots, applies steering and fire input, and moves both stations along their orbit. It then snaps
 * the aim and gib models onto the stations, resolves collisions, and removes dead rockets,
 * asteroids and explosions before returning base.Update. Every throttle is a TimeSpan field
 * compared against TotalGameTime, with zeroTime meaning "never fired yet". Everything shares the
 * SceneItems list and game.Player1/Player2. Collisions run after movement so they see current
 * positions, and BuryDead runs after collisions so items flagged dead that frame are removed in
 * the same Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Astropong.GameObjects;
using Astropong.Input;

namespace Astropong.Screens
{
    /// <summary>
    /// This is the main game play screen where all the action
    /// takes place.
    /// </summary>
    internal class PlayScreen : ScreenBase
    {
        #region Fields
        /// <summary>
        /// Damage is this value times (asteroid.Level + 1), so a level 0 asteroid removes 5 life
        /// and a level 3 asteroid removes 20.
        /// </summary>
        private int asteroidBaseDamage = 5;
        /// <summary>
        /// Number of asteroids created per spawn wave; the constructor replaces it per level with
        /// 5, 10 or 15.
        /// </summary>
        public int spawnInstances = 5;
        /// <summary>
        /// Five seconds between spawn waves, enforced by isSpawnTime.
        /// </summary>
        public TimeSpan spawnInterval = new TimeSpan(0, 0, 0, 5, 0);
        /// <summary>
        /// Last id handed out by GetNextSpawnID; it climbs to 32000 and then wraps to 0.
        /// </summary>
        public int spawnID;

        /// <summary>
        /// Overwritten from game.Level in the constructor before the SkyBox is built, so this
        /// default only survives an unmatched level.
        /// </summary>
        public SkyboxType skyType = SkyboxType.Mars;
        /// <summary>
        /// Extra start offsets in radians, added on top of the fixed initial skybox tilt in the
        /// constructor.
        /// </summary>
        private float skyBoxStartXOrientation = MathHelper.ToRadians(0);
        private float skyBoxStartYOrientation = MathHelper.ToRadians(0);
        private float skyBoxStartZOrientation = MathHelper.ToRadians(0);
        /// <summary>
        /// Added to the skybox rotation on each orbit tick, at most once per orbitInterval (10 ms).
        /// Z therefore turns at most 0.1 radians per second.
        /// </summary>
        private float skyBoxMoveSpeedX = -0.00001f;
        private float skyBoxMoveSpeedY = 0f;
        private float skyBoxMoveSpeedZ = 0.001f;
        /// <summary>
        /// Radians added to each orbit angle per orbit tick; the same amount is subtracted from
        /// each station's orbitalRotation so its facing changes along with its orbit position.
        /// </summary>
        private float orbitSpeed = 0.001f;

        /// <summary>
        /// Flag indicates if cheating is enabled
        /// </summary>
        private bool Cheating = false;

        #region Timing code

        /// <summary>
        /// Minimum gap between two acceleration increments while a steering key is held.
        /// </summary>
        private TimeSpan accelerateInterval = new TimeSpan(0, 0, 0, 0, 10); //10 milliseconds
        /// <summary>
        /// Time of the last acceleration increment per player; zeroTime makes the next check pass
        /// at once.
        /// </summary>
        private TimeSpan player1lastAccTime = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan player2lastAccTime = new TimeSpan(0, 0, 0, 0, 0);
        /// <summary>
        /// Assigned to the inherited interval when a station is destroyed, giving ten seconds
        /// before the GameOver state.
        /// </summary>
        private TimeSpan beforeGameOverTime = new TimeSpan(0, 0, 0, 10, 0);
        /// <summary>
        /// Single random source used for every spawn decision: level, speed, side and edge offset.
        /// </summary>
        Random rnd = new Random();

        /// <summary>
        /// Sentinel compared against every timer field to detect the first call.
        /// </summary>
        private TimeSpan zeroTime = new TimeSpan(0, 0, 0, 0, 0);

        /// <summary>
        /// A steering step is accepted at most once per 10 ms per player.
        /// </summary>
        private TimeSpan inputMoveInterval = new TimeSpan(0, 0, 0, 0, 10); //10 milliseconds
        /// <summary>
        /// Caps firing at one accepted shot per 500 ms per player.
        /// </summary>
        private TimeSpan inputFireInterval = new TimeSpan(0, 0, 0, 0, 500); //500 milliseconds
        private TimeSpan player1MoveTimer = new TimeSpan(0, 0, 0, 0, 0), player2MoveTimer = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan player1FireTimer = new TimeSpan(0, 0, 0, 0, 0), player2FireTimer = new TimeSpan(0, 0, 0, 0, 0);

        /// <summary>
        /// One rocket slot comes back per second. Firing also resets the reload timer, so the next
        /// refill comes one full interval after the last shot.
        /// </summary>
        private TimeSpan rocketReloadInterval = new TimeSpan(0, 0, 0, 1, 0); //1 second
        private TimeSpan player1lastRocketReload = new TimeSpan(0, 0, 0, 0, 0), player2lastRocketReload = new TimeSpan(0, 0, 0, 0, 0);

        /// <summary>
        /// Stations and skybox advance at most once per 10 ms, however often Update runs.
        /// </summary>
        private TimeSpan orbitInterval = new TimeSpan(0, 0, 0, 0, 10); //10 milliseconds
        private TimeSpan lastOrbitMoveTime = new TimeSpan(0, 0, 0, 0, 0);

        /// <summary>
        /// Time of the last spawn wave; zeroTime makes the first Update spawn a wave immediately.
        /// </summary>
        private TimeSpan lastSpawnTime = new TimeSpan(0, 0, 0, 0, 0);

        #endregion

        #region GameObjects

        /// <summary>
        /// Background sky model, rotated a little on every orbit tick.
        /// </summary>
        private SkyBox skyBox;
        /// <summary>
        /// Station and aim models come from the game's player objects; the aim copies its station's
        /// transform every Update.
        /// </summary>
        private StaticModel player1Station, player2Station, player1aim, player2aim;
        /// <summary>
        /// Separate models that follow each station and play the break-apart effect when that
        /// station is destroyed.
        /// </summary>
        private StationGib player1gib, player2gib;

        #endregion

        #region OrbitalMath

        /// <summary>
        /// Distance of both start positions from the origin; the orbit matrices rotate these points
        /// around the origin.
        /// </summary>
        private const float ORBITAL_RADIUS = 35.0f;
        /// <summary>
        /// Player steering angle in radians, added to the orbital rotation to give the station's
        /// Rotation.Y, which also aims the rockets.
        /// </summary>
        private float player1heading = 0.0f; //radian
        private float player2heading = 0.0f; //radian
        /// <summary>
        /// Player 2 starts at Pi, a half turn from player 1, matching its start on the opposite
        /// side of the origin.
        /// </summary>
        private float player1orbitalRotation = 0.0f; //radian
        private float player2orbitalRotation = MathHelper.Pi; //radian
        /// <summary>
        /// Base steering step per accepted input; the current acceleration is added to it.
        /// </summary>
        private const float HEADING_MOVE_SPEED = 0.0174532925f; //1 Degree
        /// <summary>
        /// Added to a player's acceleration each acceleration tick while steering is held. After
        /// ten ticks the step is 0.01745 + 0.01, about 0.0275 radians.
        /// </summary>
        private const float ACCELERATING_STEP = 0.001f;
        private float player1acc = 0.000f;
        private float player2acc = 0.000f;

        private bool player1moving = false;
        private bool player2moving = false;

        #endregion

        #region OrbitalPath
        /// <summary>
        /// The two start points sit on opposite ends of the X axis at ±ORBITAL_RADIUS.
        /// </summary>
        private Vector3 player1startPosition = new Vector3(-ORBITAL_RADIUS, 0.0f, 0.0f);
        private Vector3 player2startPosition = new Vector3(ORBITAL_RADIUS, 0.0f, 0.0f);
        /// <summary>
        /// Euler angles fed into the orbit matrix; only Y is changed, by MoveStationsInOrbitalPath.
        /// </summary>
        private Vector3 player1OrbitRotation = new Vector3(0.0f, 0.0f, 0.0f);
        private Vector3 player2OrbitRotation = new Vector3(0.0f, 0.0f, 0.0f);
        #endregion

        /// <summary>
        /// Set when a station's life reaches zero or below. It then stops steering, firing and all
        /// further station damage for the rest of the match.
        /// </summary>
        bool NODAMAGE = false;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayScreen(AstropongGame game,
                      TimeSpan interval,
                      GameState currentState,
                      GameState nextState)
            : base(game, interval, currentState, nextState)
        {
            // Switches the shared camera to perspective projection for the 3D play field.
            game.Camera.ProjectionMode = CameraProjectionMode.Perspectic;

            // The level picks the sky, the asteroids per wave and the ammo: Earth gets 5 and 200,
            // Mars 10 and 150, Jupiter 15 and 100. An unmatched level keeps the field defaults and
            // leaves game.MAXAMMO unchanged.
            switch (game.Level)
            {
                case Level.Earth:
                    skyType = SkyboxType.Earth;
                    spawnInstances = 5;
                    game.MAXAMMO = 200;
                    break;
                case Level.Mars:
                    skyType = SkyboxType.Mars;
                    spawnInstances = 10;
                    game.MAXAMMO = 150;
                    break;
                case Level.Jupiter:
                    skyType = SkyboxType.Jupiter;
                    spawnInstances = 15;
                    game.MAXAMMO = 100;
                    break;
                default:
                    break;
            }

            // Built after the switch so the level's sky type is used.
            skyBox = new SkyBox(game, "sky", skyType);

            skyBox.Rotation.X -= (float)Math.PI / 2 * 3;          //skybox 초기 회전 값
            // The configurable start offsets are stacked onto the fixed tilt applied just above.
            skyBox.Rotation.X += skyBoxStartXOrientation;
            skyBox.Rotation.Y += skyBoxStartYOrientation;
            skyBox.Rotation.Z += skyBoxStartZOrientation;

            SceneItems.Add(skyBox);

            // The stations and aims belong to the player objects and are reused, so their
            // transforms are reset here for a fresh match.
            player1Station = game.Player1.Station;
            player2Station = game.Player2.Station;
            player1aim = game.Player1.Aim;
            player2aim = game.Player2.Aim;

            #region ObjPramSetting
            // IsCollide multiplies Radius by Scale.X, so 100 × 0.05 gives each station an
            // effective collision radius of 5.
            player1Station.Radius = 100.0f;
            player2Station.Radius = 100.0f;
            player1Station.Scale = new Vector3(0.0500f, 0.0500f, 0.0500f);
            player2Station.Scale = new Vector3(0.0500f, 0.0500f, 0.0500f);
            player1Station.Rotation.X = 0;
            player2Station.Rotation.X = 0;
            // Temporary position; the first orbit tick replaces it with a point on the orbit.
            player1Station.Position = new Vector3(0.0f, -75.0f, 0.0f);
            player2Station.Position = new Vector3(0.0f, -75.0f, 0.0f);
            player1Station.Rotation.Z = MathHelper.Pi;
            player2Station.Rotation.Z = MathHelper.Pi;

            // Aim starts on the station; Update repeats this sync after every move.
            player1aim.Position = player1Station.Position;
            player1aim.Scale = player1Station.Scale;
            player1aim.Rotation = player1Station.Rotation;
            player1aim.Visible = true;
            player2aim.Position = player2Station.Position;
            player2aim.Scale = player2Station.Scale;
            player2aim.Rotation = player2Station.Rotation;
            player2aim.Visible = true;

            // Gibs get the station transform so their effect starts exactly where the station is.
            player1gib = new StationGib(game, PlayerIndex.One, "player1 gib");
            player2gib = new StationGib(game, PlayerIndex.Two, "player2 gib");
            player1gib.Position = player1Station.Position;
            player2gib.Position = player2Station.Position;
            player1gib.Scale = player1Station.Scale;
            player2gib.Scale = player2Station.Scale;
            player1gib.Rotation = player1Station.Rotation;
            player2gib.Rotation = player2Station.Rotation;
            #endregion

            // Every object is added to SceneItems, the list that CheckCollisions scans and
            // BuryDead prunes.
            SceneItems.Add(player1Station);
            SceneItems.Add(player2Station);
            SceneItems.Add(player1aim);
            SceneItems.Add(player2aim);
            SceneItems.Add(player1gib);
            SceneItems.Add(player2gib);
            SceneItems.Add(game.HUD);

            #region Initialize
            // PlayerIndex is what OnCollision_AsteroidStation uses to decide which side lost and
            // which side won.
            game.Player1.PlayerIndex = PlayerIndex.One;
            game.Player2.PlayerIndex = PlayerIndex.Two;
            
            game.Player1.Life = 100;
            game.Player2.Life = 100;

            // Both players start with the level's ammo and the maximum number of rocket slots
            // ready.
            game.Player1.Ammo = game.MAXAMMO;
            game.Player2.Ammo = game.MAXAMMO;
            game.Player1.RocketsAvailable = AstropongGame.MAXSIMULTANEOUSROCKETS;
            game.Player2.RocketsAvailable = AstropongGame.MAXSIMULTANEOUSROCKETS;
            // Statuses are cleared so neither player starts marked as winner or loser.
            game.Player1.Status = GameOver.None;
            game.Player2.Status = GameOver.None;
            #endregion
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates the state of the screen.
        /// Allows the screen to run logic.
        /// </summary>
        public override GameState Update(GameTime gameTime)
        {
            #region Get Input
            // Input state is read once and shared by the move and fire checks for this frame.
            PlayerInputState player1inputs = game.InputManager.PlayerOne.InputState;
            PlayerInputState player2inputs = game.InputManager.PlayerTwo.InputState;
            #endregion

            // Spawning and reloading run before input, so a slot refilled this frame can be fired
            // in the same frame.
            SpawnMeteors(gameTime);
            ReloadRockets(gameTime);

            // Steering runs before the orbit move, so a heading change reaches Rotation.Y on the
            // next orbit tick, which may be this frame.
            CheckInput_Move(player1inputs, player2inputs, gameTime);
            CheckInput_Fire(player1inputs, player2inputs, gameTime);

            MoveStationsInOrbitalPath(gameTime);

            // Aim and gib copy the station's final transform for this frame; each gib's own Update
            // then advances its effect.
            player1aim.Position = player1Station.Position;
            player1aim.Scale = player1Station.Scale;
            player1aim.Rotation = player1Station.Rotation;
            player2aim.Position = player2Station.Position;
            player2aim.Scale = player2Station.Scale;
            player2aim.Rotation = player2Station.Rotation;
            player1gib.Position = player1Station.Position;
            player2gib.Position = player2Station.Position;
            player1gib.Scale = player1Station.Scale;
            player2gib.Scale = player2Station.Scale;
            player1gib.Rotation = player1Station.Rotation;
            player2gib.Rotation = player2Station.Rotation;
            player1gib.Update(gameTime);
            player2gib.Update(gameTime);
            // Collisions use the positions produced by the moves above.
            CheckCollisions(gameTime); //Processing Collisions

            // Items set to Living = false during collision handling are removed here in the same
            // frame.
            BuryDead();

            return base.Update(gameTime);
        }

        #endregion

        #region MoveObjects
        /// <summary>
        /// Runs only when the 10 ms orbit throttle passes. Each pass turns the skybox, advances
        /// both orbit angles and rebuilds each station position from its start point.
        /// </summary>
        private void MoveStationsInOrbitalPath(GameTime gameTime)
        {
            if (IsEnableOrbitMove(gameTime.TotalGameTime))
            {
                skyBox.Rotation.X += skyBoxMoveSpeedX;
                skyBox.Rotation.Y += skyBoxMoveSpeedY;
                skyBox.Rotation.Z += skyBoxMoveSpeedZ;

                player1OrbitRotation.Y += orbitSpeed;
                player2OrbitRotation.Y += orbitSpeed;

                // With XNA's row-vector order, the point is first moved by the start offset and
                // then rotated about the origin. For player 1 at angle 0, (1,1,1) becomes
                // (-34,1,1).
                Matrix player1TransMatrix = Matrix.CreateTranslation(player1startPosition)
                    * Matrix.CreateRotationX(player1OrbitRotation.X)
                    * Matrix.CreateRotationY(player1OrbitRotation.Y)
                    * Matrix.CreateRotationZ(player1OrbitRotation.Z);
                Matrix player2TransMatrix = Matrix.CreateTranslation(player2startPosition)
                    * Matrix.CreateRotationX(player2OrbitRotation.X)
                    * Matrix.CreateRotationY(player2OrbitRotation.Y)
                    * Matrix.CreateRotationZ(player2OrbitRotation.Z);

                // The unit vector (1,1,1) shifts the orbit by one unit, so the radius is about
                // √(34² + 1²) ≈ 34.01 rather than exactly 35.
                player1Station.Position = Vector3.Transform(new Vector3(1, 1, 1), player1TransMatrix);
                player2Station.Position = Vector3.Transform(new Vector3(1, 1, 1), player2TransMatrix);

                // Forcing Y to 0 keeps both stations in the flat plane where asteroids are
                // spawned.
                player1Station.Position.Y = 0;
                player2Station.Position.Y = 0;

                player1orbitalRotation -= orbitSpeed;
                player2orbitalRotation -= orbitSpeed;

                // Facing combines the orbital angle and the player's steering, so steering is
                // relative to the station's place on the orbit.
                player1Station.Rotation.Y = player1orbitalRotation + player1heading;
                player2Station.Rotation.Y = player2orbitalRotation + player2heading;
            }
        }
        #endregion

        #region InputManagement
        /// <summary>
        /// Steering is frozen once NODAMAGE is set. Each player is throttled by their own move
        /// timer. Holding Up or Down turns the heading by one degree plus the growing acceleration.
        /// Releasing both keys resets the acceleration to zero. If both keys are held, the two
        /// steps cancel, but the acceleration still builds.
        /// </summary>
        private void CheckInput_Move(PlayerInputState input_player_1, PlayerInputState input_player_2, GameTime gameTime)
        {
            if (NODAMAGE) return;
            bool isStationMove = false;
            if (IsEnableMoveInput(gameTime, PlayerIndex.One))
            { //Check Player1 Inputs - Up, Down
                if (input_player_1.UpPressed)
                {
                    player1heading += HEADING_MOVE_SPEED + player1acc;
                    isStationMove = true;
                }

                if (input_player_1.DownPressed)
                {
                    player1heading -= HEADING_MOVE_SPEED + player1acc;
                    isStationMove = true;
                }

                // Acceleration only grows on its own 10 ms throttle, separate from the move
                // throttle. Holding Up gives steps of 0.01745, then 0.01845, then 0.01945 radians.
                if (!isStationMove)
                    player1acc = 0.0f;
                else
                {
                    if (isAccelerationTime(gameTime.TotalGameTime, PlayerIndex.One))
                        player1acc += ACCELERATING_STEP;
                }
            }

            // Reset before player 2, so player 1's input cannot count as movement for player 2.
            isStationMove = false;
            if (IsEnableMoveInput(gameTime, PlayerIndex.Two))
            { //Check Player2 Inputs - Up, Down
                if (input_player_2.UpPressed)
                {
                    player2heading += HEADING_MOVE_SPEED + player2acc;
                    isStationMove = true;
                }

                if (input_player_2.DownPressed)
                {
                    player2heading -= HEADING_MOVE_SPEED + player2acc;
                    isStationMove = true;
                }

                if (!isStationMove)
                    player2acc = 0.0f;
                else
                {
                    if (isAccelerationTime(gameTime.TotalGameTime, PlayerIndex.Two))
                        player2acc += ACCELERATING_STEP;
                }
            }
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so the fire timer is only consulted, and only
        /// restarted, when A is pressed. Ammo and free rocket slots are checked after it.
        /// </summary>
        private void CheckInput_Fire(PlayerInputState input_player_1, PlayerInputState input_player_2, GameTime gameTime)
        {
            if (NODAMAGE) return;

            if (input_player_1.APressed && IsEnableFireInput(gameTime, PlayerIndex.One)
                && game.Player1.Ammo > 0 && game.Player1.RocketsAvailable > 0)
            {
                Rocket rocket = new Rocket(game, gameTime.TotalGameTime, PlayerIndex.One);
                rocket.Position = player1Station.Position;
                // The model is turned a quarter turn from the station's facing, while its travel
                // direction comes from the cos/sin heading of the same angle.
                rocket.Rotation.Y = player1Station.Rotation.Y - MathHelper.PiOver2;
                rocket.Heading = GetHeadingVector(player1Station.Rotation.Y);
                SceneItems.Add(rocket);

                game.XActEngine.PlayCue(SoundSystem.Sounds.FIRE);

                game.Player1.Ammo--;
                game.Player1.RocketsAvailable--;
                // Restarting the reload clock on every shot delays the next slot refill by a full
                // rocketReloadInterval.
                player1lastRocketReload = gameTime.TotalGameTime;
            }

            if (input_player_2.APressed && IsEnableFireInput(gameTime, PlayerIndex.Two)
                && game.Player2.Ammo > 0 && game.Player2.RocketsAvailable > 0)
            {
                Rocket rocket = new Rocket(game, gameTime.TotalGameTime, PlayerIndex.Two);
                rocket.Position = player2Station.Position;
                rocket.Rotation.Y = player2Station.Rotation.Y - MathHelper.PiOver2;
                rocket.Heading = GetHeadingVector(player2Station.Rotation.Y);
                SceneItems.Add(rocket);

                game.XActEngine.PlayCue(SoundSystem.Sounds.FIRE);

                game.Player2.Ammo--;
                game.Player2.RocketsAvailable--;
                player2lastRocketReload = gameTime.TotalGameTime;
            }
        }
        #endregion

        #region CollisionManagement
        /// <summary>
        /// Scans SceneItems by index, rereading Count on each pass. Explosions added by the
        /// handlers are therefore visited too, but they match neither type test. Items flagged
        /// Living = false stay in the list until BuryDead, so they still take part in these checks
        /// this frame.
        /// </summary>
        private void CheckCollisions(GameTime gameTime)
        {
            #region Collision Check
            for (int i = 0; i < SceneItems.Count; i++)
            {
                IRenderable item_out = SceneItems[i];

                #region Check Rocket And Meteors Collision
                if (item_out is Rocket)
                { //로켓과 모든 운석 충돌 체크
                    // Each rocket is tested against every asteroid, so one rocket can trigger the
                    // handler for several asteroids that overlap it in the same frame.
                    for (int x = 0; x < SceneItems.Count; x++)
                    {
                        IRenderable item_in = SceneItems[x];
                        if (item_in is Asteroid)
                        {
                            Rocket rocket = (Rocket)item_out;
                            Asteroid asteroid = (Asteroid)item_in;
                            if (IsCollide(rocket, asteroid))
                            {
                                OnCollision_RocketAsteroid(rocket, asteroid, gameTime);

                            }
                        }
                    }
                }
                #endregion

                #region Check Meteors Collision
                if (item_out is Asteroid)
                {
                    Asteroid asteroid_self = (Asteroid)item_out;

                    // Starting at i and skipping i means each unordered pair is tested once.
                    // Asteroids at indices 3 and 7 are checked only when i is 3 and y is 7.
                    for (int y = i; y < SceneItems.Count; y++)
                    {
                        if (i != y)
                        {
                            IRenderable item_in = SceneItems[y];
                            if (item_in is Asteroid)
                            {
                                Asteroid asteroid_object = (Asteroid)item_in;
                                // Both asteroids must accept the contact before either one records
                                // it and their headings are swapped or reflected.
                                if (IsCollide(asteroid_self, asteroid_object)
                                    && asteroid_self.CanCollideAsteroid(asteroid_object)
                                    && asteroid_object.CanCollideAsteroid(asteroid_self))
                                {
                                    asteroid_self.CollidesAsteroid(asteroid_object);
                                    asteroid_object.CollidesAsteroid(asteroid_self);

                                    OnCollision_AsteroidAsteroid(asteroid_self, asteroid_object);
                                }
                            }
                        }

                    }

                    #region Check asteroids and station collision
                    // Every asteroid is tested against both stations each frame; the handler
                    // applies damage and may end the match.
                    if (IsCollide(asteroid_self, player1Station))
                    {
                        OnCollision_AsteroidStation(asteroid_self, player1Station, game.Player1, gameTime);
                    }
                    if (IsCollide(asteroid_self, player2Station))
                    {
                        OnCollision_AsteroidStation(asteroid_self, player2Station, game.Player2, gameTime);
                    }
                    #endregion
                }
                #endregion
            }
            #endregion
        }
        #endregion

        #region RocketManagement
        /// <summary>
        /// Each reload tick adds one slot and then clamps it. When ammo is at or below
        /// MAXSIMULTANEOUSROCKETS, slots cannot exceed the ammo left; otherwise they cannot exceed
        /// MAXSIMULTANEOUSROCKETS. For example, with Ammo 2 and a larger cap, a third slot is cut
        /// back to 2.
        /// </summary>
        private void ReloadRockets(GameTime gameTime)
        {
            if (isRocketReloadTime(gameTime.TotalGameTime, PlayerIndex.One))
            {
                game.Player1.RocketsAvailable++;
                if (game.Player1.Ammo <= AstropongGame.MAXSIMULTANEOUSROCKETS)
                {
                    if (game.Player1.RocketsAvailable > game.Player1.Ammo)
                        game.Player1.RocketsAvailable = game.Player1.Ammo;
                }
                else if (game.Player1.RocketsAvailable > AstropongGame.MAXSIMULTANEOUSROCKETS)
                    game.Player1.RocketsAvailable = AstropongGame.MAXSIMULTANEOUSROCKETS;
            }

            if (isRocketReloadTime(gameTime.TotalGameTime, PlayerIndex.Two))
            {
                game.Player2.RocketsAvailable++;
                if (game.Player2.Ammo <= AstropongGame.MAXSIMULTANEOUSROCKETS)
                {
                    if (game.Player2.RocketsAvailable > game.Player2.Ammo)
                        game.Player2.RocketsAvailable = game.Player2.Ammo;
                }
                else if (game.Player2.RocketsAvailable > AstropongGame.MAXSIMULTANEOUSROCKETS)
                    game.Player2.RocketsAvailable = AstropongGame.MAXSIMULTANEOUSROCKETS;
            }
        }
        #endregion

        #region Utils
        /// <summary>
        /// Walks SceneItems from the end so RemoveAt does not shift entries that are still to be
        /// visited. Each dead rocket, asteroid or explosion is disposed before removal. An
        /// exception from one item is swallowed and the scan moves on. The pass ends with a forced
        /// full garbage collection on every Update.
        /// </summary>
        private void BuryDead()
        {
            for (int i = SceneItems.Count - 1; i >= 0; i--)
            {
                try
                {
                    if (SceneItems[i] is Rocket)
                    {
                        if (!((Rocket)SceneItems[i]).Living)
                        {
                            ((Rocket)SceneItems[i]).Dispose();
                            SceneItems.RemoveAt(i);
                        }
                    }
                    else if (SceneItems[i] is Asteroid)
                    {
                        if (!((Asteroid)SceneItems[i]).Living)
                        {
                            ((Asteroid)SceneItems[i]).Dispose();
                            SceneItems.RemoveAt(i);
                        }
                    }
                    else if (SceneItems[i] is Explosion)
                    {
                        if (!((Explosion)SceneItems[i]).Living)
                        {
                            ((Explosion)SceneItems[i]).Dispose();
                            SceneItems.RemoveAt(i);
                        }
                    }
                }
                catch
                {
                }
            }
            GC.Collect();
        }
        #endregion

        #region HandleCollisions

        /// <summary>
        /// The rocket dies and the asteroid speeds up by 0.1. The new heading is
        /// normalize(2·(dot(−H, N)·N + 2R)), where N is Camera.Up. When N is perpendicular to the
        /// asteroid heading H, the dot term is 0 and the asteroid takes the rocket's direction R: a
        /// rocket heading of (1,0,0) gives (1,0,0).
        /// </summary>
        private void OnCollision_RocketAsteroid(Rocket rocket, Asteroid asteroid, GameTime gameTime)
        {
            rocket.Living = false;
            asteroid.speed += 0.1f;

            Vector3 normalVector = game.Camera.Up;
            Vector3 reflection;

            reflection = 2 * (Vector3.Dot(-asteroid.Heading, normalVector) * normalVector + 2 * rocket.Heading);
            reflection.Normalize();

            asteroid.Heading = reflection;

            // The explosion is placed at the rocket, which is the contact point from the rocket's
            // side.
            Explosion explosion = new Explosion(game, ExplosionType.Rocket);
            explosion.Position = rocket.Position;
            explosion.Boom(gameTime);
            SceneItems.Add(explosion);
            game.XActEngine.PlayCue(SoundSystem.Sounds.ROCKET_BOOM);

        }

        /// <summary>
        /// Both new headings are computed before either is assigned, so Reflection2 still reads
        /// asteroid1's old heading. When Camera.Up is perpendicular to both headings, the dot terms
        /// vanish and the two asteroids simply swap directions.
        /// </summary>
        private void OnCollision_AsteroidAsteroid(Asteroid asteroid1, Asteroid asteroid2)
        {
            Vector3 normalVector = game.Camera.Up;
            Vector3 Reflection1;
            Vector3 Reflection2;

            Reflection1 = 2 * (Vector3.Dot(-asteroid1.Heading, normalVector) * normalVector + asteroid2.Heading);
            Reflection2 = 2 * (Vector3.Dot(-asteroid2.Heading, normalVector) * normalVector + asteroid1.Heading);

            Reflection1.Normalize();
            Reflection2.Normalize();

            asteroid1.Heading = Reflection1;
            asteroid2.Heading = Reflection2;
        }

        /// <summary>
        /// Nothing happens while Cheating is set or after NODAMAGE has been set. Otherwise the
        /// player loses 5 × (Level + 1) life and the asteroid dies: 100 life hit by a level 2
        /// asteroid leaves 85. At zero or below, the match ends for that player.
        /// </summary>
        private void OnCollision_AsteroidStation(Asteroid asteroid, StaticModel station, GamePlayer player, GameTime gameTime)
        {
            if (Cheating) return;
            if (!NODAMAGE)
            {
                player.Life -= asteroidBaseDamage * (asteroid.Level + 1);
                asteroid.Living = false;

                //Explosions
                if (player.Life <= 0)
                {
                    // Setting NODAMAGE first means no later hit can also destroy the other
                    // station, so only one player can be marked as the loser.
                    NODAMAGE = true;
                    player.Status = GameOver.Looser;
                    if (player.PlayerIndex == PlayerIndex.One)
                    {
                        player1Station.Visible = false;
                        player1aim.Visible = false;
                        player1gib.Boom();
                        game.Player2.Status = GameOver.Winner;
                    }
                    if (player.PlayerIndex == PlayerIndex.Two)
                    {
                        player2Station.Visible = false;
                        player2aim.Visible = false;
                        player2gib.Boom();
                        game.Player1.Status = GameOver.Winner;
                    }

                    Explosion explosion = new Explosion(game, ExplosionType.Final);
                    explosion.Position = player.Station.Position;
                    explosion.Boom(gameTime);
                    SceneItems.Add(explosion);
                    game.XActEngine.PlayCue(SoundSystem.Sounds.EXPLOSION2);

                    // These three inherited fields are set together so the screen's pending
                    // transition points at GameOver, timed with the ten-second interval from the
                    // moment of destruction.
                    timeStarted = gameTime.TotalGameTime;
                    this.interval = beforeGameOverTime;
                    this.nextState = GameState.GameOver;
                    return;
                }
                else
                {
                    // A survived hit gives a smaller asteroid-type explosion at the asteroid's
                    // position.
                    Explosion explosion = new Explosion(game, ExplosionType.Asteroid);
                    explosion.Position = asteroid.Position;
                    explosion.Boom(gameTime);
                    SceneItems.Add(explosion);
                    game.XActEngine.PlayCue(SoundSystem.Sounds.EXPLOSION1);
                }
            }
        }
        #endregion

        #region Timing methods

        /// <summary>
        /// Per-player throttle that returns true at most once per inputMoveInterval and stores the
        /// time it passed. With the last pass at 100 ms, a call at 105 ms is refused and a call at
        /// 110 ms passes, because 110 &gt; 110 is false. An unmatched player index returns false.
        /// </summary>
        private bool IsEnableMoveInput(GameTime gameTime, PlayerIndex player)
        {
            if (player == PlayerIndex.One)
            {
                // A zero timer means the input has never fired, so the first call always passes.
                // This pattern repeats in each timing method below. Note that a TotalGameTime of
                // exactly zero would keep it in this first-call state.
                if (player1MoveTimer == zeroTime)
                {
                    player1MoveTimer = gameTime.TotalGameTime;
                    return true;
                }

                if (player1MoveTimer + inputMoveInterval > gameTime.TotalGameTime)
                    return false;

                player1MoveTimer = gameTime.TotalGameTime;
                return true;
            }
            else if (player == PlayerIndex.Two)
            {
                if (player2MoveTimer == zeroTime)
                {
                    player2MoveTimer = gameTime.TotalGameTime;
                    return true;
                }

                if (player2MoveTimer + inputMoveInterval > gameTime.TotalGameTime)
                    return false;

                player2MoveTimer = gameTime.TotalGameTime;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same throttle pattern with 500 ms. A shot at 2.0 s blocks a press at 2.4 s and allows
        /// one at 2.5 s.
        /// </summary>
        private bool IsEnableFireInput(GameTime gameTime, PlayerIndex player)
        {

            if (player == PlayerIndex.One)
            {
                if (player1FireTimer == zeroTime)
                {
                    player1FireTimer = gameTime.TotalGameTime;
                    return true;
                }

                if (player1FireTimer + inputFireInterval > gameTime.TotalGameTime)
                    return false;

                player1FireTimer = gameTime.TotalGameTime;
                return true;
            }
            else if (player == PlayerIndex.Two)
            {
                if (player2FireTimer == zeroTime)
                {
                    player2FireTimer = gameTime.TotalGameTime;
                    return true;
                }

                if (player2FireTimer + inputFireInterval > gameTime.TotalGameTime)
                    return false;

                player2FireTimer = gameTime.TotalGameTime;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Global throttle for the orbit and skybox step; it is shared by both stations, so they
        /// always advance together.
        /// </summary>
        private bool IsEnableOrbitMove(TimeSpan totalRealTime)
        {
            if (lastOrbitMoveTime == zeroTime)
            {
                lastOrbitMoveTime = totalRealTime;
                return true;
            }

            if (lastOrbitMoveTime + orbitInterval > totalRealTime)
                return false;

            lastOrbitMoveTime = totalRealTime;
            return true;
        }

        /// <summary>
        /// Passes on the first call, so the first wave spawns on the first Update, and then every
        /// spawnInterval.
        /// </summary>
        private bool isSpawnTime(TimeSpan totalRealGameTime)
        {
            if (lastSpawnTime == zeroTime)
            {
                lastSpawnTime = totalRealGameTime;
                return true;
            }

            if (lastSpawnTime + spawnInterval > totalRealGameTime)
                return false;

            lastSpawnTime = totalRealGameTime;
            return true;
        }

        /// <summary>
        /// Copies the player's last reload time into a local for the checks and writes any new time
        /// back to that player's field. The first call passes, so a slot is added on the very first
        /// Update.
        /// </summary>
        private bool isRocketReloadTime(TimeSpan totalRealGameTime, PlayerIndex player)
        {
            TimeSpan playerReloadFieldTime = zeroTime;

            if (player == PlayerIndex.One)
                playerReloadFieldTime = player1lastRocketReload;
            else
                playerReloadFieldTime = player2lastRocketReload;

            if (playerReloadFieldTime == zeroTime)
            {
                if (player == PlayerIndex.One)
                    player1lastRocketReload = totalRealGameTime;
                else
                    playerReloadFieldTime = player2lastRocketReload = totalRealGameTime;
                return true;
            }

            if (playerReloadFieldTime + rocketReloadInterval > totalRealGameTime)
                return false;

            if (player == PlayerIndex.One)
                player1lastRocketReload = totalRealGameTime;
            else
                playerReloadFieldTime = player2lastRocketReload = totalRealGameTime;
            return true;
        }

        /// <summary>
        /// Same pattern for acceleration ticks. A missing update would leave a player's
        /// acceleration stepping on every call.
        /// </summary>
        private bool isAccelerationTime(TimeSpan totalRealGameTime, PlayerIndex player)
        {
            TimeSpan playerAccField = zeroTime;

            if (player == PlayerIndex.One)
                playerAccField = player1lastAccTime;
            else
                playerAccField = player2lastAccTime;

            if (playerAccField == zeroTime)
            {
                if (player == PlayerIndex.One)
                    player1lastAccTime = totalRealGameTime;
                else
                    player2lastAccTime = totalRealGameTime;
                return true;
            }

            if (playerAccField + accelerateInterval > totalRealGameTime)
                return false;

            if (player == PlayerIndex.One)
                player1lastAccTime = totalRealGameTime;
            else
                player2lastAccTime = totalRealGameTime;
            return true;
        }


        #endregion

        #region Meteors
        /// <summary>
        /// Runs only when isSpawnTime passes and then creates spawnInstances asteroids. Each one
        /// gets a random level, speed, edge and edge offset.
        /// </summary>
        private void SpawnMeteors(GameTime gameTime)
        {
            if (!isSpawnTime(gameTime.TotalGameTime)) return;

            for (int i = 0; i < spawnInstances; i++)
            {
                // Next(0, 100) yields 0–99, which maps to levels as follows: 0–50 → 0, 51–70 → 1,
                // 71–85 → 2, 86–95 → 3, 96–99 → 1. Level 1 therefore covers 24 of the 100 values.
                int random = rnd.Next(0, 100);

                int levelofmetter = 0;

                if (random >= 0 && random <= 50)
                    levelofmetter = 0;
                if (random > 50 && random <= 70)
                    levelofmetter = 1;
                if (random > 70 && random <= 85)
                    levelofmetter = 2;
                if (random > 85 && random <= 95)
                    levelofmetter = 3;
                if (random > 95 && random <= 100)
                    levelofmetter = 1;

                // The draw of 10–39 is multiplied by (level + 1) and integer-divided by 5, then
                // inverted into speed. Level 0 with 10 gives 2, so speed is 0.5; level 3 with 39
                // gives 156 / 5 = 31, so speed is about 0.032. The smallest result is 2, so the
                // division below never hits zero.
                int randomspeed = rnd.Next(10, 40);
                randomspeed *= (levelofmetter + 1);
                randomspeed /= 5;

                // Side 0 starts on the left edge, 1 on the right, 2 at the top and 3 at the
                // bottom. The offset along that edge is 0–99% of HEIGHT for left and right, or of
                // WIDTH for top and bottom.
                int randomside = rnd.Next(0, 4);

                int rand = rnd.Next(0, 100);
                float heightpoint = 0.0f;

                if (randomside == 0 || randomside == 1)
                    heightpoint = Screen3DSpace.HEIGHT * (rand / 100f);
                if (randomside == 2 || randomside == 3)
                    heightpoint = Screen3DSpace.WIDTH * (rand / 100f);

                Vector3 startpointV = new Vector3(0f, 0f, 0f); //spawn point (x, y, z)
                Vector3 endpointV = new Vector3(0f, 0f, 0f);

                // The start lies on the chosen edge, and the end vector sits on the opposite edge
                // with the offset negated.
                if (randomside == 0)
                {
                    startpointV.X = Screen3DSpace.LEFT;
                    startpointV.Z = heightpoint;
                    endpointV.X = Screen3DSpace.RIGHT;
                    endpointV.Z = 0f - heightpoint;
                }
                if (randomside == 1)
                {
                    startpointV.X = Screen3DSpace.RIGHT;
                    startpointV.Z = heightpoint;
                    endpointV.X = Screen3DSpace.LEFT;
                    endpointV.Z = 0f - heightpoint;
                }
                if (randomside == 2)
                {
                    startpointV.X = heightpoint;
                    startpointV.Z = Screen3DSpace.TOP;
                    endpointV.X = 0f - heightpoint;
                    endpointV.Z = Screen3DSpace.BOTTOM;
                }
                if (randomside == 3)
                {
                    startpointV.X = heightpoint;
                    startpointV.Z = Screen3DSpace.BOTTOM;
                    endpointV.X = 0f - heightpoint;
                    endpointV.Z = Screen3DSpace.TOP;
                }

                // After normalizing, the end vector is used as a direction (the Heading), not as a
                // point the asteroid travels to.
                endpointV.Normalize();

                float radius = 0;

                // Collision radius grows with level: 30, 45, 50, 60.
                if (levelofmetter == 0)
                    radius = 30.0f;
                else if (levelofmetter == 1)
                    radius = 45.0f;
                else if (levelofmetter == 2)
                    radius = 50.0f;
                else if (levelofmetter == 3)
                    radius = 60.0f;
                else if (levelofmetter == 4)
                    radius = 85.0f;


                Asteroid asteroid = new Asteroid(game, gameTime, levelofmetter);
                // Y is forced to 0 so asteroids move in the stations' plane.
                asteroid.Position = new Vector3(startpointV.X, 0, startpointV.Z);
                asteroid.Position.Y = 0;
                asteroid.Heading = endpointV;
                asteroid.speed = 1.0f / randomspeed;
                asteroid.Radius = radius;
                asteroid.spawnID = GetNextSpawnID();
                SceneItems.Add(asteroid);
            }
        }
        #endregion

        #region BoundingVolumesManagement
        /// <summary>
        /// Sphere overlap test: the objects touch when the centre distance is at most the sum of
        /// each radius times its scale.
        /// </summary>
        private bool IsCollide(Vector3 pos1, float radius1, float scale1, Vector3 pos2, float radius2, float scale2)
        {
            if (Vector3.Distance(pos1, pos2) <= radius1 * scale1 + radius2 * scale2)
                return true;
            return false;
        }
        private bool IsCollide(Rocket rocket, Asteroid asteroid)
        {
            return IsCollide(rocket.Position, rocket.Radius, rocket.Scale,
        asteroid.Position, asteroid.Radius, asteroid.Scale);
        }
        private bool IsCollide(Asteroid asteroid1, Asteroid asteroid2)
        {
            return IsCollide(asteroid1.Position, asteroid1.Radius, asteroid1.Scale,
        asteroid2.Position, asteroid2.Radius, asteroid2.Scale);
        }
        /// <summary>
        /// For the station, only Scale.X is used, which matches the uniform 0.05 scale set in the
        /// constructor.
        /// </summary>
        private bool IsCollide(Asteroid asteroid, StaticModel station)
        {
            return IsCollide(asteroid.Position, asteroid.Radius, asteroid.Scale,
        station.Position, station.Radius, station.Scale.X);
        }
        #endregion

        #region StationHeading

        /// <summary>
        /// Turns a Y rotation into a unit direction in the XZ plane: 0 gives (1,0,0) and π/2 gives
        /// (0,0,1).
        /// </summary>
        private Vector3 GetHeadingVector(float stationYRotation)
        {
            Vector3 heading = new Vector3((float)Math.Cos(stationYRotation), 0f, (float)Math.Sin(stationYRotation));
            heading.Normalize();
            return heading;
        }

        #endregion

        #region SpawnIDManagement

        /// <summary>
        /// Generate next spawnID
        /// </summary>
        private int GetNextSpawnID()
        {
            // The first id handed out is 1; after 32000 the next id is 0.
            if (spawnID < 32000) spawnID++;
            else spawnID = 0;
            return spawnID;
        }

        #endregion
    }
}
