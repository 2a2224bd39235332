/*
 * Mode-three tests check the colour round's meter, its warnings and failure, the revive and Escape
 * handling, and that ColorControl.WaterEmit only switches the spray when its state changes.
 * PaintTests read the painted texture's pixels to check the paint scripts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class Mode3Tests : GameTest
    {
        static M3_GameManager Manager
        {
            get { return M3_GameManager.instance; }
        }

        [Fact]
        public void EntryAtTheSavedLevelWithItsMenu()
        {
            PlayerPrefs.SetInt("M3_Level", 4);
            Run("click GameSettings.Mode3Btn");
            Assert.Equal("M3_Level", SceneManager.GetActiveScene().name);
            Assert.Equal("关卡 4", Manager.levelText.text);
            Assert.True(Shown("menu"));
            Assert.False(Manager.gaming);
        }

        [Fact]
        public void ColourRoundDrainsWarnsFailsAndRevives()
        {
            // The pointer is held and moved slightly, so the spray keeps running while the meter
            // drains.
            Run("click GameSettings.Mode3Btn", "click M3_GameManager.GameStart", "wait 1", "press 540 960", "move 560 1000", "wait 13");
            Image fill = Manager.waterSlider.transform.GetChild(0).GetComponent<Image>();
            // The bar is yellow after 13 s of spraying and red after 17 s, and the round fails at
            // 20 s.
            Assert.True(fill.color == new Color(1, 1, 0, 0.5f));
            Assert.True(ColorControl.Color.isPlaying);
            Run("wait 4");
            Assert.True(fill.color == new Color(1, 0, 0, 0.5f));
            Run("wait 3", "release");
            Assert.True(Shown("failurePanel"));
            Assert.Equal(EscapeType.FailurePanel, GameSettings.instance.escapeType);
            Run("key W");
            Assert.False(Shown("failurePanel"));
            Assert.True(Manager.waterSlider.value > 0.99f);
            // Q sets off the explosion, and the failure panel follows about 3 s later.
            Run("key Q", "wait 3.1");
            Assert.Equal(1, Count("Explosion(Clone) plays"));
            Assert.True(Shown("failurePanel"));
            Run("key R", "wait 1");
            Assert.Equal(40, Manager.waterParticle.main.startSpeed.constant);
            // Closing the picker and settings with Escape returns Escape to the failure panel. Its
            // own Escape then resumes play.
            Run("click M3_GameManager.LevelSelectBtn", "key Escape", "wait 0.2", "click M3_GameManager.SettingsPressed", "key Escape", "wait 0.2");
            Assert.False(Shown("levelPanel") || Shown("settingsMenu"));
            Assert.Equal(EscapeType.FailurePanel, GameSettings.instance.escapeType);
            Run("key Escape", "wait 0.1");
            Assert.False(Shown("failurePanel"));
            Assert.True(Manager.gaming);
            Run("key Escape", "wait 0.1");
            Assert.True(Shown("menu"));
            Run("click M3_GameManager.Home", "wait 0.2");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void Rules_WaterEmitPlaysOnlyFromStoppedAndStopsOnlyWhilePlaying()
        {
            Run("click GameSettings.Mode3Btn");
            // emit is set true before the first call, so playing depends on the particle being
            // stopped, not on the flag.
            ColorControl.emit = true;
            ColorControl.WaterEmit(true);
            ColorControl.WaterEmit(true);
            Assert.Equal(1, Count("[particle] Water plays"));
            Assert.True(ColorControl.emit);
            ColorControl.WaterEmit(false);
            ColorControl.WaterEmit(false);
            Assert.Equal(1, Count("[particle] Water stops"));
            Assert.False(ColorControl.emit);
        }
    }

    public class PaintTests : GameTest
    {
        static Color[] Pixels()
        {
            // The first MeshRenderer found is taken as the painted surface.
            return ((Texture2D)Object.FindObjectOfType<MeshRenderer>().material.mainTexture).GetPixels();
        }

        [Fact]
        public void DrawLinePaintsEscapeRestoresAndQPrintsTheUnpaintedShare()
        {
            Run("load Paint", "press 540 960", "release");
            // One tap blackens 16 pixels. Q then reports the unpainted share, 1 - 16/1024 =
            // 98.4375 per cent, which matches 1024 pixels.
            Assert.Equal(16, System.Array.FindAll(Pixels(), c => c == Color.black).Length);
            Run("key Q");
            Assert.Equal(2, Count("98.4375%"));
            // Escape restores every pixel, so the share reads 100%.
            Run("key Escape", "key Q");
            Assert.Equal(2, Count("100%"));
        }

        [Fact]
        public void DrawLine1RestoresWhiteWhenDisabled()
        {
            Run("load Paint", "press 540 1000", "move 600 1000 3", "release");
            Assert.Contains(Color.black, Pixels());
            // Disabling the component whitens the painted pixels, and no exception may be recorded
            // along the way.
            Object.FindObjectOfType<DrawLine1>().enabled = false;
            Assert.DoesNotContain(Color.black, Pixels());
            Assert.Equal(0, Count("Exception"));
        }
    }
}
