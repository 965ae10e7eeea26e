using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Base of the game's UI scripts and scene controllers: sounds, toasts, the confirm dialog and
    /// the joystick setting. Sound effects play on the AudioSource of the object tagged "Sound",
    /// music on the one tagged "Music" (both made on the Splash scene); without them nothing plays.
    /// </summary>
    public class MonoBehaviourBase : MonoBehaviour
    {
        /// <summary>Plays the clip Resources/Sounds/&lt;name&gt;, e.g. "sound-ui-opera".</summary>
        public void playSoundEffect(string name)
        {
            playSoundEffect(Resources.Load<AudioClip>(ResourcesPath.Sounds + name));
        }

        public void playSoundEffect(AudioClip clip)
        {
            Play("Sound", clip, true);
        }

        /// <summary>Plays clip as the music, unless it is already the music playing.</summary>
        public void playBackGroundMusic(AudioClip clip)
        {
            Play("Music", clip, false);
        }

        private static void Play(string tag, AudioClip clip, bool restart)
        {
            GameObject player = GameObject.FindGameObjectWithTag(tag);
            AudioSource source = player == null ? null : player.GetComponent<AudioSource>();
            if (source == null || clip == null)
            {
                return;
            }
            if (!restart && source.clip == clip && source.isPlaying)
            {
                return;
            }
            source.clip = clip;
            source.Play();
        }

        public void ShowTips(string text)
        {
            TipsManager.Show(text);
        }

        /// <summary>
        /// Shows the confirm dialog; with canClose false it has no Cancel button.
        /// </summary>
        public void ShowConifrmPanel(string content, ConfirmHandleDelegate ok, ConfirmHandleDelegate cancel = null, bool canClose = true)
        {
            TipsUtils.ShowConifrmPanel(content, ok, cancel, canClose);
        }

        /// <summary>
        /// Whether the joystick follows the finger: the joystick type chosen in the settings
        /// (PlayerPrefs MainSetPanel.ROCKER_TYPE) is 2. The default, 1, is the fixed joystick.
        /// </summary>
        public bool Rocker()
        {
            return PlayerPrefs.GetInt(MainSetPanel.ROCKER_TYPE, 1) == 2;
        }

        /// <summary>
        /// Plays the announcer sound of a kill: "sound-kill" for a plain kill, otherwise
        /// "sound-kill-" and the streak, e.g. "sound-kill-firstblood".
        /// </summary>
        public void PlayKillSound(string attackName, string targetName, KillCategory killCategory)
        {
            if (killCategory == KillCategory.None)
            {
                playSoundEffect("sound-kill");
            }
            else
            {
                playSoundEffect("sound-kill-" + killCategory.ToString().ToLowerInvariant());
            }
        }

        /// <summary>
        /// Reads the data the panel shows and fills it in; panels with data to show hide it with
        /// their own.
        /// </summary>
        public virtual void LoadDataAndInit()
        {
        }
    }
}
