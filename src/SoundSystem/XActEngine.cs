/*
 * Wraps the XACT audio engine, wave bank and sound bank behind one shared instance. Initialize
 * must run first: it loads the three files from fixed paths, prepares both music cues and only
 * then marks the engine ready. Update, GetCue, PlayCue and StopCue do nothing until that point.
 * Sound effects play on fresh cues tracked in a list, while each music track holds one cue that is
 * replaced after stopping.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Astropong.SoundSystem
{
    class XActEngine
    {
        const string Path_XGS = @"Content\audio\AstropongAudio.xgs";
        const string Path_XWB = @"Content\audio\Wave Bank.xwb";
        const string Path_XSB = @"Content\audio\Sound Bank.xsb";

        bool initialized = false;

        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;

        Cue Music_Menu;
        Cue Music_Game;
        List<Cue> playedCues = new List<Cue>();
       
        
        /// <summary>
        /// Created when the class is first used; the private constructor means GetInstance always
        /// hands back this one object.
        /// </summary>
        private static XActEngine s_Instance = new XActEngine ();

        public static XActEngine GetInstance ()
        {
            return s_Instance;
        }

        private XActEngine() { }

        public void Initialize()
        {
            audioEngine = new AudioEngine(Path_XGS);
            waveBank = new WaveBank(audioEngine, Path_XWB);
            soundBank = new SoundBank(audioEngine, Path_XSB);
            CreateMusic(Musics.MENU);
            CreateMusic(Musics.GAME);
            initialized = true;
        }

        public void Update()
        {
            if (initialized == false) return;
            audioEngine.Update();
        }

        public Cue GetCue (string sound)
        {
            // Before Initialize this returns null, so callers must handle a missing cue.
            if (initialized == false) return null;
            return soundBank.GetCue(sound);
        }
        /// <summary>
        /// Keeps the cue so StopCue can reach it; cues that have stopped are disposed here.
        /// </summary>
        public void PlayCue (string sound)
        {
            if (initialized == false) return;
            playedCues.RemoveAll(delegate (Cue played) { if (!played.IsStopped) return false; played.Dispose(); return true; });
            // A new cue is taken for every call, so the same sound can play several times at once.
            Cue cue = soundBank.GetCue(sound);
            cue.Play();
            playedCues.Add(cue);
        }

        /// <summary>
        /// Stops every cue of that name that PlayCue started.
        /// </summary>
        public void StopCue(string sound, AudioStopOptions audioOptions)
        {
            if (initialized == false) return;
            foreach (Cue cue in playedCues)
            {
                if (cue.Name == sound) cue.Stop(audioOptions);
            }
        }

        /// <summary>
        /// This method has no initialized check and needs Initialize to have created the music
        /// cues.
        /// </summary>
        public void PlayMusicIfNotPlaying (Musics music)
        {
            if (music == Musics.MENU)
            {
                if (Music_Menu.IsPlaying == false) Music_Menu.Play();
            }
            else
            {
                if (Music_Game.IsPlaying == false) Music_Game.Play();
            }
        }

        public void StopMusicIfPlaying(Musics music)
        {
            if (music == Musics.MENU)
            {
                if (Music_Menu.IsPlaying == true) Music_Menu.Stop(AudioStopOptions.Immediate);
            }
            else
            {
                if (Music_Game.IsPlaying == true) Music_Game.Stop(AudioStopOptions.Immediate);
            }
            // A stopped XACT cue cannot be played again, so the track's cue is replaced here even
            // when it was not playing, and the next PlayMusicIfNotPlaying starts the new one.
            CreateMusic (music);
        }

        /// <summary>
        /// Any Musics value other than MENU selects the game track; the old cue is disposed before
        /// the new one is fetched from the sound bank.
        /// </summary>
        private void CreateMusic (Musics music)
        {
            if (music == Musics.MENU)
            {
                if (Music_Menu != null) Music_Menu.Dispose();
                Music_Menu = soundBank.GetCue("Orphy - Intro");
            }
            else
            {
                if (Music_Game != null) Music_Game.Dispose();
                Music_Game = soundBank.GetCue("Mussorgsky");        
            }
        }
    }
}
