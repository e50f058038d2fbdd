/*
 * Loads the game's music and sound effects once and offers one play method per sound, each with
 * fixed or caller-given volume and pitch. Menu sounds use a single SoundEffectInstance each, while
 * gameplay sounds go through a SoundCache, a fixed ring of instances that PlayCacheSound steps
 * through so several copies of one effect can sound at once. Music goes through the static
 * MediaPlayer instead. All content comes from ScreenManager.Instance.ContentManager, so that
 * singleton and its content manager must exist before this class is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using LanneNix.Screens;
namespace LanneNix
{
    public class SoundManager
    {
        /// <summary>
        /// Fixed-size ring of instances of one effect; nothing is added or removed after
        /// construction.
        /// </summary>
        class SoundCache
        {
            List<SoundEffectInstance> cache;
            int index = 0;
            public SoundCache(SoundEffect se, int cacheCount)
            {
                cache = new List<SoundEffectInstance>();

                for (int i = 0; i < cacheCount; ++i)
                {
                    cache.Add(se.CreateInstance());
                }
            }

            public SoundEffectInstance GetSoundEffectInstance()
            {
                // Advances before reading, so the first call returns slot 1, not 0: with 20 slots
                // the order is 1, 2, …, 19, 0, 1, … With one slot the index wraps at once and slot
                // 0 comes back every time; a cache built with 0 instances would make the indexer
                // throw ArgumentOutOfRangeException.
                ++index;
                if (index >= cache.Count)
                {
                    index = 0;
                }

                return cache[index];
            }
        }

        MediaLibrary mediaLibrary;
        Song influenceSong;

        SoundEffect selectSound;
        SoundEffect backSound;
        SoundEffect moveMenuSound;
        SoundEffect explosionRifleSound;
        SoundEffect explosionRocketSound;
        SoundEffect explosionGrenadeSound;
        SoundEffect grenadeSound;
        SoundEffect launchSound;
        SoundEffect rifleSound;
        SoundEffect rocketSound;
        SoundEffect transitionToMyTeamSound;
        SoundEffect transitionToOtherTeamSound;
        SoundEffect unableToChangeWeaponSound;
        SoundEffect changeWeaponSound;

        SoundEffectInstance select;
        SoundEffectInstance back;
        SoundEffectInstance moveMenu;

        SoundCache explosionRifleCache;
        SoundCache explosionRocketCache;
        SoundCache explosionGrenadeCache;
        SoundCache grenadeCache;
        SoundCache launchCache;
        SoundCache rifleCache;
        SoundCache rocketCache;
        SoundCache transitionToMyTeamCache;
        SoundCache transitionToOtherTeamCache;
        SoundCache unableToChangeWeaponCache;
        SoundCache changeWeaponCache;


        /// <summary>
        /// Each effect is loaded once and wrapped in either a single instance or a cache: the nine
        /// explosion, weapon, launch and team-switch sounds get 20 instances, the two weapon-change
        /// sounds get 1.
        /// </summary>
        public SoundManager()
        {
            influenceSong = ScreenManager.Instance.ContentManager.Load<Song>(@"Audio\Influence");
            mediaLibrary = new MediaLibrary();

            selectSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\Select");
            select = selectSound.CreateInstance();

            backSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\Back");
            back = backSound.CreateInstance();

            moveMenuSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\MoveMenu");
            moveMenu = moveMenuSound.CreateInstance();

            explosionRifleSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\RifleExplosion");
            explosionRifleCache = new SoundCache(explosionRifleSound, 20);

            explosionRocketSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\RocketExplosion");
            explosionRocketCache = new SoundCache(explosionRocketSound, 20);

            explosionGrenadeSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\GrenadeExplosion");
            explosionGrenadeCache = new SoundCache(explosionGrenadeSound, 20);

            grenadeSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\Grenade");
            grenadeCache = new SoundCache(grenadeSound, 20);

            launchSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\Launch");
            launchCache = new SoundCache(launchSound, 20);

            rifleSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\Rifle");
            rifleCache = new SoundCache(rifleSound, 20);

            rocketSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\Rocket");
            rocketCache = new SoundCache(rocketSound, 20);

            transitionToMyTeamSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\SwitchToMyTeam");
            transitionToMyTeamCache = new SoundCache(transitionToMyTeamSound, 20);

            transitionToOtherTeamSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\SwitchToOpposingTeam");
            transitionToOtherTeamCache = new SoundCache(transitionToOtherTeamSound, 20);

            unableToChangeWeaponSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\UnableToChangeWeapon");
            // With one instance, a repeat request while the sound is still playing is skipped by
            // PlayCacheSound rather than overlapping or restarting.
            unableToChangeWeaponCache = new SoundCache(unableToChangeWeaponSound, 1);

            changeWeaponSound = ScreenManager.Instance.ContentManager.Load<SoundEffect>(@"Audio\ChangeWeapon");
            changeWeaponCache = new SoundCache(changeWeaponSound, 1);
        }

        public void PlayInfluenceSong()
        {
            // Starts the song only when the player is stopped or paused, so calling this
            // repeatedly does not restart music that is already playing.
            if (MediaPlayer.State != MediaState.Playing)
            {
                // Repeat and volume are global MediaPlayer settings, so they also apply to any
                // song played later.
                MediaPlayer.Stop();
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Volume = 0.4f;
                MediaPlayer.Play(influenceSong);
            }
        }

        public void StopInfluenceSong()
        {
            MediaPlayer.Stop();
        }

        /// <summary>
        /// Menu sounds reuse one instance each, so a menu sound cannot overlap with itself.
        /// </summary>
        public void PlaySelect()
        {
            select.Volume = 0.4f;
            select.Play();
        }

        public void PlayBack()
        {
            back.Volume = 0.9f;
            back.Play();
        }

        public void PlayMoveMenu()
        {
            moveMenu.Volume = 0.4f;
            moveMenu.Play();
        }


        /// <summary>
        /// Volume and pitch come from the caller; XNA expects volume in 0 to 1 and pitch in -1 to
        /// 1, where 0 leaves the pitch unchanged.
        /// </summary>
        public void PlayExplosionRifle(float vol, float pitch)
        {
            PlayCacheSound(explosionRifleCache, vol, pitch);
        }

        public void PlayExplosionRocket(float vol, float pitch)
        {
            PlayCacheSound(explosionRocketCache, vol, pitch);
        }

        public void PlayExplosionGrenade(float vol, float pitch)
        {
            PlayCacheSound(explosionGrenadeCache, vol, pitch);
        }

        public void PlayRifle()
        {
            // Pitch works out to -0.1, slightly below the recorded pitch.
            PlayCacheSound(rifleCache, 0.3f, 0.0f - 0.1f);
        }

        public void PlayGrenade()
        {
            PlayCacheSound(grenadeCache, 0.9f, 0.0f);
        }

        public void PlayRocket()
        {
            PlayCacheSound(rocketCache, 0.5f, 0.0f);
        }

        public void PlayTransitionToMyTeam()
        {
            PlayCacheSound(transitionToMyTeamCache, 0.3f, 0.0f);
        }

        public void PlayTransitionToOtherTeam()
        {
            PlayCacheSound(transitionToOtherTeamCache, 0.5f, 0.0f);
        }

        public void PlayLaunch()
        {
            PlayCacheSound(launchCache, 0.4f, 0.0f);
        }

        public void PlayUnableToChangeWeapon()
        {
            PlayCacheSound(unableToChangeWeaponCache, 0.3f, 0.0f);
        }

        public void PlayChangeWeapon()
        {
            PlayCacheSound(changeWeaponCache, 0.3f, 0.0f);
        }

        private void StopCacheSound(SoundCache cache)
        {
            SoundEffectInstance instance = cache.GetSoundEffectInstance();
            if (instance.State != SoundState.Playing)
            {
                instance.Stop();
            }
        }

        /// <summary>
        /// Takes the next slot of the ring and plays it only if that slot is idle; if the slot is
        /// still playing the request is dropped without trying other slots. With 20 slots up to 20
        /// copies can sound together, and a request whose slot is still busy is lost.
        /// </summary>
        private void PlayCacheSound(SoundCache cache, float vol, float pitch)
        {
            SoundEffectInstance se = cache.GetSoundEffectInstance();
            // Only for instances that dont support overlapping. This check
            // should not be used for oneshot sfx like gun shots or explosions.
            if (se.State != SoundState.Playing)
            {
                // Stop first so a paused instance starts from the beginning instead of resuming.
                se.Stop();
                se.Volume = vol;
                se.Pitch = pitch;
                se.Play();
            }
        }
    }
}
