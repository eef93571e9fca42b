/*
 * Names of sound bank cues, kept as constants for XActEngine.PlayCue and GetCue.
 */
namespace Astropong.SoundSystem
{
    class Sounds
    {
        public const string EXPLOSION1 = "explosion1";
        public const string EXPLOSION2 = "explosion2"; 
        public const string FIRE = "fire";
        public const string MENU_FLIP = "menu_flip";
        

        /// <summary>
        /// These two constant names differ from the cue names they hold.
        /// </summary>
        public const string ROCKET_BOOM = "bustconcrete1";
        public const string ASTEROID_CRASH = "concretehit3";

    }
}
