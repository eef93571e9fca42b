/*
 * Fills the public asset fields by reflection, so a new texture or model only needs a public field
 * with the right prefix and an asset under that name. LoadAll must run before any screen reads
 * these fields, or it gets null. Every asset comes through the game's shared ContentManager.
 * UnloadAll therefore releases these assets together with anything else loaded through it.
 */
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.Preload
{
    /// <summary>
    /// Loads every texture and model the screens take when they are built. A field Texture_X is
    /// the asset textures\X, and a field Model_X the asset models\x in lower case.
    /// </summary>
    class GraphicsPreloader
    {
        /// <summary>
        /// Supplies the ContentManager that both LoadAll and UnloadAll use.
        /// </summary>
        private AstropongGame game;

        #region Textures
        /// <summary>
        /// Field names are the asset names, so renaming a field changes which asset it loads.
        /// </summary>
        public Texture2D Texture_Splash_JF, Texture_Splash_Function, Texture_MainMenu, Texture_Splash_Selection;
        public Texture2D Texture_Menu_Diff1, Texture_Menu_Diff2, Texture_Menu_Diff3, Texture_Menu_Ready;
        /// <summary>
        /// GameOverScreen picks one of these two by each player's Status.
        /// </summary>
        public Texture2D Texture_GameOver_Winner, Texture_GameOver_Looser;

        public Texture2D Texture_Station_Blue, Texture_Station_Red, Texture_Station_Green, Texture_Station_Yellow;
        public Texture2D Texture_Station_Boom_Blue, Texture_Station_Boom_Red, Texture_Station_Boom_Green, Texture_Station_Boom_Yellow;
        public Texture2D Texture_Rocket_Blue, Texture_Rocket_Red, Texture_Rocket_Green, Texture_Rocket_Yellow;
        public Texture2D Texture_Aim_Blue, Texture_Aim_Red, Texture_Aim_Green, Texture_Aim_Yellow;

        public Texture2D Texture_HUD_Blue, Texture_HUD_Red, Texture_HUD_Green, Texture_HUD_Yellow;
        public Texture2D Texture_HUD_LineBlue, Texture_HUD_LineRed, Texture_HUD_LineGreen, Texture_HUD_LineYellow;
        public Texture2D Texture_HUD_RocketBlue, Texture_HUD_RocketRed, Texture_HUD_RocketGreen, Texture_HUD_RocketYellow;
        public Texture2D Texture_HUD_LineAmmo;

        public Texture2D Texture_Asteroid;

        /// <summary>
        /// Six faces per skybox, one set per level.
        /// </summary>
        public Texture2D Texture_Skybox_Earth_Back, Texture_Skybox_Earth_Bottom, Texture_Skybox_Earth_Front,
            Texture_Skybox_Earth_Left, Texture_Skybox_Earth_Right, Texture_Skybox_Earth_Top;
        public Texture2D Texture_Skybox_Mars_Back, Texture_Skybox_Mars_Bottom, Texture_Skybox_Mars_Front,
            Texture_Skybox_Mars_Left, Texture_Skybox_Mars_Right, Texture_Skybox_Mars_Top;
        public Texture2D Texture_Skybox_Jupiter_Back, Texture_Skybox_Jupiter_Bottom, Texture_Skybox_Jupiter_Front,
            Texture_Skybox_Jupiter_Left, Texture_Skybox_Jupiter_Right, Texture_Skybox_Jupiter_Top;
        #endregion

        #region Models
        public Model Model_Station, Model_Aim, Model_Skybox;
        /// <summary>
        /// These load models\station_gib1 to models\station_gib8, since the name after the prefix
        /// is lower-cased.
        /// </summary>
        public Model Model_Station_gib1, Model_Station_gib2, Model_Station_gib3, Model_Station_gib4,
            Model_Station_gib5, Model_Station_gib6, Model_Station_gib7, Model_Station_gib8;
        #endregion

        public GraphicsPreloader(AstropongGame game)
        {
            this.game = game;
        }

        public void LoadAll()
        {
            // GetFields with no binding flags returns public fields only, so the private game
            // field is skipped. Each field loads on its own, so their order does not matter.
            foreach (FieldInfo field in GetType().GetFields())
            {
                // A public field with neither prefix is left unset.
                if (field.Name.StartsWith("Texture_"))
                {
                    // Substring strips the prefix: Texture_HUD_LineAmmo becomes
                    // textures\HUD_LineAmmo, with its case kept.
                    field.SetValue(this, game.Content.Load<Texture2D>(@"textures\" + field.Name.Substring("Texture_".Length)));
                }
                else if (field.Name.StartsWith("Model_"))
                {
                    // Only model names are lower-cased: Model_Skybox becomes models\skybox.
                    field.SetValue(this, game.Content.Load<Model>(@"models\" + field.Name.Substring("Model_".Length).ToLowerInvariant()));
                }
            }
        }

        public void UnloadAll()
        {
            // The fields are not cleared, so they still reference the unloaded assets until
            // LoadAll runs again.
            game.Content.Unload();
        }
    }
}
