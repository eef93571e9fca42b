/*
 * Draws a textured six-sided sky model that stays centered on the camera. The constructor takes
 * the shared skybox model and picks six face textures from the preloader by SkyboxType. Update
 * moves the box to the camera position each frame. Render sets the depth state, builds each
 * effect's world matrix from the bone transforms, rotation, scale and position, and assigns
 * textures in effect order. Public flags control lighting, depth testing, depth writes and how a
 * face with no texture is drawn.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.GameObjects
{
    class SkyBox : IRenderable
    {
        #region Private Parts
        /// <summary>
        /// Kept for Update, which reads the camera from it; Render uses the game passed in as its
        /// parameter instead.
        /// </summary>
        AstropongGame game;
        /// <summary>
        /// The shared skybox model from the preloader; Render draws nothing while it is null.
        /// </summary>
        Model model;
        #endregion

        #region Public Skybox Textures
        public Texture2D texture_back;
        public Texture2D texture_bottom;
        public Texture2D texture_front;
        public Texture2D texture_left;
        public Texture2D texture_right;
        public Texture2D texture_top;
        #endregion

        #region Effect Options
        /// <summary>
        /// Off by default, so Render sets LightingEnabled false and the faces show their textures
        /// unlit.
        /// </summary>
        private bool enableLightning = false;
        public bool EnableLightning
        {
            get { return enableLightning; }
            set { enableLightning = value; }
        }
        private bool enableDepthBufferWrite = false;
        public bool EnableDepthBufferWrite
        {
            get { return enableDepthBufferWrite; }
            set { enableDepthBufferWrite = value; }
        }
        private bool enableDepthBuffer = false;
        public bool EnableDepthBuffer
        {
            get { return enableDepthBuffer; }
            set { enableDepthBuffer = value; }
        }
        /// <summary>
        /// When true, an effect whose face has no texture is drawn untextured; when false, the
        /// effect keeps whatever texture setting it already had.
        /// </summary>
        private bool disableTexturingOnMissingTexture = true;
        public bool DisableTexturingOnMissingTexture
        {
            get { return disableTexturingOnMissingTexture; }
            set { disableTexturingOnMissingTexture = value; }
        }
        #endregion

        #region Options
        /// <summary>
        /// Update overwrites Position with the camera position each frame; Render applies Scale and
        /// Rotation.
        /// </summary>
        public Vector3 Position = new Vector3(0, 0, 0);
        public Vector3 Scale = new Vector3(1.0f, 1.0f, 1.0f);
        public Vector3 Rotation = new Vector3(0, 0, 0);
        #endregion

        #region Constructors
        public SkyBox(AstropongGame game, string name, SkyboxType skyType)
        {
            this.game = game;
            this.name = name;
            this.model = game.GraphicsPreloader.Model_Skybox;

            // Every SkyboxType other than Mars and Jupiter takes the Earth textures through the
            // default label.
            switch (skyType)
            {
                default:
                case SkyboxType.Earth:
                    texture_back = game.GraphicsPreloader.Texture_Skybox_Earth_Back;
                    texture_bottom = game.GraphicsPreloader.Texture_Skybox_Earth_Bottom;
                    texture_front = game.GraphicsPreloader.Texture_Skybox_Earth_Front;
                    texture_left = game.GraphicsPreloader.Texture_Skybox_Earth_Left;
                    texture_right = game.GraphicsPreloader.Texture_Skybox_Earth_Right;
                    texture_top = game.GraphicsPreloader.Texture_Skybox_Earth_Top;
                    break;
                case SkyboxType.Mars:
                    texture_back = game.GraphicsPreloader.Texture_Skybox_Mars_Back;
                    texture_bottom = game.GraphicsPreloader.Texture_Skybox_Mars_Bottom;
                    texture_front = game.GraphicsPreloader.Texture_Skybox_Mars_Front;
                    texture_left = game.GraphicsPreloader.Texture_Skybox_Mars_Left;
                    texture_right = game.GraphicsPreloader.Texture_Skybox_Mars_Right;
                    texture_top = game.GraphicsPreloader.Texture_Skybox_Mars_Top;
                    break;
                case SkyboxType.Jupiter:
                    texture_back = game.GraphicsPreloader.Texture_Skybox_Jupiter_Back;
                    texture_bottom = game.GraphicsPreloader.Texture_Skybox_Jupiter_Bottom;
                    texture_front = game.GraphicsPreloader.Texture_Skybox_Jupiter_Front;
                    texture_left = game.GraphicsPreloader.Texture_Skybox_Jupiter_Left;
                    texture_right = game.GraphicsPreloader.Texture_Skybox_Jupiter_Right;
                    texture_top = game.GraphicsPreloader.Texture_Skybox_Jupiter_Top;
                    break;
            } 
        }
        #endregion

        #region Methods
        #region Update
        /// <summary>
        /// Must run before Render in a frame, or the box is drawn at the previous frame's camera
        /// position.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //follow the camera (the skybox is always far from us)
            this.Position = game.Camera.Position;
        } 
        #endregion
        #region Render
        public override void Render(AstropongGame game, GameTime gameTime)
        {
            if (game == null) return;
            if (model == null) return;
            // Depth testing off gives None; testing on with writes gives Default; testing on
            // without writes gives DepthRead. Both flags are false by default, so the sky neither
            // tests nor writes depth, and geometry drawn after it is not hidden by it.
            game.Graphics.GraphicsDevice.DepthStencilState = !enableDepthBuffer ? DepthStencilState.None
                : enableDepthBufferWrite ? DepthStencilState.Default : DepthStencilState.DepthRead;

            // The bone transforms are copied on each call, so every mesh is placed relative to the
            // model's root.
            Matrix[] absoluteTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(absoluteTransforms);

            
            // i counts effects across all meshes, not per mesh, and starts at 1 to match the face
            // numbers in SetTexture. With one effect per face, the first six effects get their
            // textures, and a seventh or later effect gets none.
            int i = 1;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    if (enableLightning) effect.EnableDefaultLighting();
                    effect.LightingEnabled = enableLightning;
                    // XNA multiplies row vectors from left to right, so the bone transform applies
                    // first, then rotation about X, Y and Z, then scale, then translation to
                    // Position.
                    effect.World = absoluteTransforms[mesh.ParentBone.Index]
                        * Matrix.CreateRotationX(Rotation.X)
                        * Matrix.CreateRotationY(Rotation.Y)
                        * Matrix.CreateRotationZ(Rotation.Z)
                        * Matrix.CreateScale(Scale)
                        * Matrix.CreateTranslation(Position);
                    SetTexture(i, effect);
                    effect.View = game.Camera.View;
                    effect.Projection = game.Camera.Projection;
                    i++;
                }
                // Draw is called only after every effect of the mesh has been configured.
                mesh.Draw();
            }
        }

           
        #endregion
        #region Protected / Private Stuff
        /// <summary>
        /// Maps a 1-based effect index to a face: 1 top, 2 right, 3 front, 4 left, 5 back, 6
        /// bottom. Any other index, or a face whose texture is null, counts as missing.
        /// </summary>
        private void SetTexture(int sideIndex, BasicEffect effect)
        {
            Texture2D texture = null;
            switch (sideIndex)
            {
                case 1: texture = texture_top; break;
                case 2: texture = texture_right; break;
                case 3: texture = texture_front; break;
                case 4: texture = texture_left; break;
                case 5: texture = texture_back; break;
                case 6: texture = texture_bottom; break;
                default: texture = null; break;
            }
            if (texture != null)
            {
                effect.TextureEnabled = true;
                effect.Texture = texture;
            }
            else
            {
                if (disableTexturingOnMissingTexture) effect.TextureEnabled = false;
            }
        }
        #endregion
        #endregion
    }
}
