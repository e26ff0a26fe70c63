/*
 * Holds the audio volume levels and a few bonus values derived from store unlocks. The constructor
 * loads the saved music and effects volumes, while the master volume starts at 1. Each volume
 * setter stores its value and pushes the product of master and category volume to the sound
 * manager, so the channel level always reflects both values. The bonus properties query the store
 * each time they are read and cache nothing.
 */
namespace Core
{
    using UnityEngine;
    using System.Collections.Generic;

    /// <summary>
    /// Managed Mecanich datas.
    /// </summary>
    class AudioSettings : SettingsBase
    {
        public bool IsAudioEnabled;

        /// <summary>
        /// Multiplier applied on top of both the music and the effects volume. It starts at 1 and
        /// is not loaded from saved data in the constructor.
        /// </summary>
        protected float MasterVolumeValue = 1f;

        protected float SfxVolumeValue = 1f;

        protected float MusicVolumeValue = 1f;

        protected Dictionary<string, CharacterData> CharacterByName = new Dictionary<string, CharacterData>();

        /// <summary>
        /// Music and effects volumes come from saved values. The master volume keeps its default of
        /// 1, so the first setter call combines the saved values with full master volume.
        /// </summary>
        internal AudioSettings()
        {
            this.MusicVolumeValue = SoundManager.SavedVolume(AudioCategory.Music);
            this.SfxVolumeValue = SoundManager.SavedVolume(AudioCategory.Sfx);
        }

        /// <summary>
        /// Changing the master volume re-applies every category. For example, master 0.5 with music
        /// 0.8 sets the music channel to 0.4, and the same master value with effects 1 sets Sfx,
        /// Gui and Menu to 0.5.
        /// </summary>
        internal float MasterVolume
        {
            get
            {
                return this.MasterVolumeValue;
            }
            set
            {
                this.MasterVolumeValue = value;
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Music, MasterVolumeValue * this.MusicVolumeValue);
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Sfx, MasterVolumeValue * this.SfxVolumeValue);
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Gui, MasterVolumeValue * this.SfxVolumeValue);
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Menu, MasterVolumeValue * this.SfxVolumeValue);
            }
        }

        /// <summary>
        /// A single effects value drives three categories: Sfx, Gui and Menu all receive master ×
        /// effects.
        /// </summary>
        internal float SfxVolume
        {
            get
            {
                return this.SfxVolumeValue;
            }
            set
            {
                this.SfxVolumeValue = value;
               
                
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Sfx, MasterVolumeValue * this.SfxVolumeValue);
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Gui, MasterVolumeValue * this.SfxVolumeValue);
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Menu, MasterVolumeValue * this.SfxVolumeValue);
            }
        }

        /// <summary>
        /// Only the Music category is updated, scaled by the current master volume.
        /// </summary>
        internal float MusicVolume
        {
            get
            {
                return this.MusicVolumeValue;
            }
            set
            {
                this.MusicVolumeValue = value;
                ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume(AudioCategory.Music, MasterVolumeValue * this.MusicVolumeValue);
            }
        }
        /// <summary>
        /// Bonus hitpoints from the bought bottles.
        /// </summary>
        internal int BottleHitpointBonus
        {
            get
            {
                bool bottle1 = false;
                bool bottle2 = false;
                bool bottle4 = false;
                // The bottle packs are worth 1, 2 and 4 hitpoints, so any mix of them gives a
                // distinct total from 0 to 7. For example, owning "1bottle" and "4bottles" gives
                // 5.
                bottle1 = ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("1bottle");
                bottle2 = ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("2bottles");
                bottle4 = ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("4bottles");
                return (bottle1 ? 1 : 0) +
                    (bottle2 ? 2 : 0) +
                    (bottle4 ? 4 : 0);
            }
        }

        /// <summary>
        /// Gets the bonus boost from the bought boosts.
        /// </summary>
        internal int BoostBonus
        {
            get
            {
                bool bottle1 = false;
                bool bottle2 = false;
                // The two boost packs add 100 and 200, so the result is 0, 100, 200 or 300.
                bottle1 = ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("100mboost");
                bottle2 = ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("200mboost");

                return (bottle1 ? 100 : 0) +
                    (bottle2 ? 200 : 0);
            }
        }

        /// <summary>
        /// Gets the base boost amount.
        /// </summary>
        internal int BaseBoostAmount
        {
            get
            {
                // Fixed value that does not depend on any store unlock.
                return 1000;

            }
        }

    }
}
