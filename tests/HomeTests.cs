/*
 * Tests of the Home scene, each run on a freshly started game: settings are clicked or keys
 * pressed through Run, then results are checked in the engine log counts, PlayerPrefs,
 * GameSettings fields and the sprites shown. The launch already logs "Bg plays bgm" twice, and
 * later counts build on that.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HomeTests : GameTest
    {
        [Fact]
        public void LaunchReadsTheSavedSettings()
        {
            Assert.Equal(2, Count("Bg plays bgm"));
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "bl_SetBgm=0", "bl_SetSounds=0" });
            // Building a Launch runs the GameTest constructor again with the file, so the statics
            // are reset and Home starts with both switches saved off; bl_SetVib is absent from the
            // file and stays true.
            new Launch(file);
            File.Delete(file);
            Assert.Equal(0, Count("Bg plays"));
            Assert.Equal(1, Count("Bg pauses"));
            Assert.False(GameSettings.bl_SetSounds);
            Assert.True(GameSettings.bl_SetVib);
        }

        /// <summary>
        /// GameTest is abstract with protected constructors, so a subclass is the way to start a
        /// second launch with a prefs file.
        /// </summary>
        class Launch : GameTest
        {
            public Launch(string prefsFile) : base(prefsFile)
            {
            }
        }

        [Fact]
        public void SettingsPanelOpensAndClosesByButtonOrEscape()
        {
            Run("click HomeSettings.SettingsPressed");
            Assert.True(Shown("settingsMenu"));
            Assert.False(Shown("SettingBtn"));
            Assert.Equal(EscapeType.HomeSettings, GameSettings.instance.escapeType);
            Run("click HomeSettings.BackPressed");
            Assert.False(Shown("settingsMenu"));
            Assert.True(Shown("SettingBtn"));
            // Escape with the panel open closes it and resets escapeType to Home rather than
            // asking Android to exit.
            Run("click HomeSettings.SettingsPressed", "key Escape");
            Assert.False(Shown("settingsMenu"));
            Assert.Equal(EscapeType.Home, GameSettings.instance.escapeType);
            Assert.Equal(0, Count("[android]"));
        }

        [Fact]
        public void MusicSwitchFlipsActsAndIsSaved()
        {
            Run("click HomeSettings.SettingsPressed", "click MusicState.ClickBgm");
            Assert.Equal(1, Count("Bg pauses"));
            Assert.Equal(0, PlayerPrefs.GetInt("bl_SetBgm", 1));
            Assert.Equal("music_off", Find<Image>("Music").sprite.name);
            Run("click MusicState.ClickBgm");
            // Two plays came from the launch and one from switching music back on, giving 3.
            Assert.Equal(3, Count("Bg plays bgm"));
            Assert.Equal(1, PlayerPrefs.GetInt("bl_SetBgm"));
            Assert.Equal("music_on", Find<Image>("Music").sprite.name);
        }

        [Fact]
        public void SoundSwitchSilencesTheButtonsAndIsSaved()
        {
            Run("click HomeSettings.SettingsPressed", "click SoundState.ClickSounds", "click HomeSettings.BackPressed");
            // Only the click that opened the panel is heard; once sound is off, the back click is
            // silent.
            Assert.Equal(1, Count("plays once button"));
            Assert.Equal(0, PlayerPrefs.GetInt("bl_SetSounds", 1));
            Run("click HomeSettings.SettingsPressed");
            Assert.Equal("sound_off", Find<Image>("Sound").sprite.name);
            Run("click SoundState.ClickSounds");
            // The switch that turns sound back on is heard, bringing the count to 2.
            Assert.Equal(2, Count("plays once button"));
            Assert.Equal("sound_on", Find<Image>("Sound").sprite.name);
        }

        [Fact]
        public void VibrationSwitchStopsTheVibrationAndIsSaved()
        {
            Run("click HomeSettings.SettingsPressed", "click VibrateState.ClickVibrate");
            Assert.Equal(0, PlayerPrefs.GetInt("bl_SetVib", 1));
            Assert.Equal("vibrate_off", Find<Image>("Vibrate").sprite.name);
            Com_Audio.Instance.SoundDuring(Com_Audio.AC_Clean, 50, 0.5f);
            Com_Audio.Instance.VibrateDuring(0.5f);
            Assert.Equal(1, Count("plays once clean"));
            // With vibration off the sound still plays, while neither "vibrate" nor "[vibrate]"
            // appears in the log.
            Assert.Equal(0, Count("vibrat"));
        }

        [Fact]
        public void EscapeAtHomeAsksAndroidToExit()
        {
            Run("key Escape");
            Assert.Equal(1, Count("[android] UnityPlayerActivity.callAndroid(exit_back)"));
        }

        [Fact]
        public void SoundAndVibrationPlayOncePerWindow()
        {
            Com_Audio.Instance.Button();
            Assert.Equal(1, Count("AudShot plays once button"));
            // With a 0.5 s window and calls 0.3 s apart, calls come at 0, 0.3 and 0.6 s; the one
            // at 0.3 falls inside the first window, so two of three play.
            for (int i = 0; i < 3; i++)
            {
                Com_Audio.Instance.SoundDuring(Com_Audio.AC_Dust, 40, 0.5f);
                Com_Audio.Instance.VibrateDuring(0.5f);
                Run("wait 0.3");
            }
            Assert.Equal(2, Count("plays once dust"));
            Assert.Equal(2, Count("vibrate(40)"));
            Assert.Equal(2, Count("[vibrate]"));
        }

        [Fact]
        public void PanelPopsUp()
        {
            Run("click HomeSettings.SettingsPressed");
            Transform panel = Find<anim_Popup>().transform;
            // The popup starts at zero scale, passes above 1 by 0.3 s and settles at one by 0.8 s;
            // Vector3 == tolerates tiny float differences.
            Assert.True(panel.localScale == Vector3.zero);
            Run("wait 0.3");
            Assert.True(panel.localScale.x > 1);
            Run("wait 0.5");
            Assert.True(panel.localScale == Vector3.one);
        }
    }
}
