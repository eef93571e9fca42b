/*
 * Wraps an XNA Model with position, Euler rotation, scale and an optional texture, and draws it
 * with BasicEffect through the game camera. Render sets the depth-stencil state from the depth
 * flags. Then, for every effect of every mesh, it sets lighting, world matrix, texturing and
 * camera matrices before drawing that mesh. DeleteModel drops the model, so later renders return
 * early.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.GameObjects
{
    class StaticModel : IRenderable
    {
      
        public Vector3 Position = new Vector3(0, 0, 0);
        public Vector3 Scale = new Vector3(1, 1, 1);
        public Vector3 Rotation = new Vector3(0, 0, 0);
        public float Radius = 0;
        public Boolean Visible = true;
        public Texture2D texture;
        private Boolean enableLightning = true;
        private Boolean enableDepthBufferWrite = true;
        private Boolean enableDepthBuffer = true;
        private Boolean disableTexturingOnMissingTexture = true;

        private Model model;

        #region Accessors

        public Boolean EnableLightning
        {
            set
            {
                this.enableLightning = value;
            }
            get
            {
                return enableLightning;
            }
        }
        public Boolean EnableDepthBufferWrite
        {
            set { this.enableDepthBufferWrite = value; }
            get
            {
                return enableDepthBufferWrite;
            }
        }
        public Boolean EnableDepthBuffer
        {
            set
            {
                this.enableDepthBuffer = value;
            }
            get
            {
                return enableDepthBuffer;
            }
        }
        public Boolean DisableTexturingOnMissingTexture
        {
            set { this.disableTexturingOnMissingTexture = value; }
            get { return disableTexturingOnMissingTexture; }
        }
        #endregion

        public StaticModel(string name, Model model, Texture2D texture)
        {
            this.name = name;
            this.model = model;
            this.texture = texture;
        }

        public void DeleteModel()
        {
            if (model != null)
            {
                model = null;
            }
        }

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
        }

        public override void Render(AstropongGame game, GameTime gameTime)
        {
            if (game == null)
                return;

            if (model == null)
                return;

            if (!Visible)
                return;

            // Depth off gives None, and depth on with writes gives Default. Depth on without
            // writes gives DepthRead, which tests against the depth buffer but leaves it
            // unchanged.
            game.Graphics.GraphicsDevice.DepthStencilState = !enableDepthBuffer ? DepthStencilState.None
                : enableDepthBufferWrite ? DepthStencilState.Default : DepthStencilState.DepthRead;

            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // The effects belong to the Model, so every StaticModel wrapping the same Model
                // shares them; that is why each property is set again on every render. A mesh
                // whose effect is not a BasicEffect throws on this cast.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // EnableDefaultLighting also turns lighting on; when the flag is false the
                    // next line turns it off again.
                    if (enableLightning)
                    {
                        effect.EnableDefaultLighting();
                    }
                    effect.LightingEnabled = enableLightning;

                    // With XNA's row-vector matrices this rotates about X, then Y, then Z, scales
                    // along the resulting axes, then moves to Position.
                    effect.World =  Matrix.CreateRotationX(Rotation.X)
                                    * Matrix.CreateRotationY(Rotation.Y)
                                    * Matrix.CreateRotationZ(Rotation.Z)
                                    * Matrix.CreateScale(Scale)
                                    * Matrix.CreateTranslation(Position);

                    if (texture != null)
                    {
                        effect.TextureEnabled = true;
                        effect.Texture = texture;
                    }
                    else if (disableTexturingOnMissingTexture)
                    {
                        effect.TextureEnabled = false;
                    }
  
                    effect.View = game.Camera.View;
                    effect.Projection = game.Camera.Projection;

                }
                mesh.Draw();
            }
        }
        #endregion
    }
}
