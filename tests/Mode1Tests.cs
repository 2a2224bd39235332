/*
 * Mode-one tests drive the game through scripted Run commands (clicks on named handlers, swipes,
 * keys, waits and scene loads) and then check scene names, panel visibility, PlayerPrefs and
 * EventCenter state. Enter and PaintPath put a level into play and finish it by swiping along its
 * tiles, and StarsShown reads the result panel. PlayerPrefs keys M1_Level and M1_LevelN_Star carry
 * the furthest level and the best stars, so each test writes them before it enters the mode.
 */
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class Mode1Tests : GameTest
    {
        static void Enter(int savedLevel)
        {
            // The saved level decides which scene the mode button loads, and the one-second wait
            // comes after GameStart, before the caller swipes.
            PlayerPrefs.SetInt("M1_Level", savedLevel);
            Run("click GameSettings.Mode1Btn", "click EventCenter.GameStart", "wait 1");
        }

        /// <summary>Swipes the roller along the level's whole path.</summary>
        static void PaintPath(int level)
        {
            // The roller starts at (-1, 0, 0), so the first step is measured from there. Each step
            // swipes by the sign of its x offset: going from (-1, 0, 0) to a tile at (0, 0, 0)
            // gives d.x = 1 and a right swipe. Any step with x = 0 becomes an up swipe, so a path
            // here never steps down.
            Vector3 at = new Vector3(-1, 0, 0);
            for (int i = 0; i < Scenes.TileCount(level); i++)
            {
                Vector3 d = Scenes.TilePosition(i) - at;
                Run("swipe " + (d.x > 0 ? "right" : d.x < 0 ? "left" : "up"));
                at = Scenes.TilePosition(i);
            }
            Run("wait 0.1");
        }

        static int StarsShown()
        {
            // Only awarded stars carry the sprite named "star", so this counts the stars earned.
            return EventCenter.instance.stars.Count(s => s.sprite.name == "star");
        }

        [Fact]
        public void EntryAtTheSavedLevelWithItsMenu()
        {
            PlayerPrefs.SetInt("M1_Level", 3);
            // Without GameStart the level only loads with its menu up, and Escape is set to close
            // a sub-menu.
            Run("click GameSettings.Mode1Btn");
            Assert.Equal("Scene 3", SceneManager.GetActiveScene().name);
            Assert.True(Shown("menu"));
            Assert.False(Shown("slider"));
            Assert.Equal("关卡 3", EventCenter.instance.levelText.text);
            Assert.Equal(EscapeType.SubMenu, GameSettings.instance.escapeType);
        }

        [Fact]
        public void SwipesMoveTheRollerOverTilesThatShowTheirTrailAndSpendPaint()
        {
            PlayerPrefs.SetInt("M1_Level", 1);
            Run("click GameSettings.Mode1Btn", "click EventCenter.GameStart", "swipe right");
            // This swipe comes right after GameStart with no wait, so the roller must still be at
            // its start.
            Assert.True(Find<Move>().transform.position == new Vector3(-1, 0, 0));
            Run("wait 1", "swipe right", "swipe down", "wait 0.1");
            GameComplete tile = Find<GameComplete>("Tile 1");
            Assert.Equal("Through", tile.tag);
            Assert.True(tile.Trail.GetComponent<MeshRenderer>().enabled);
            Assert.False(Find<GameComplete>("Tile 2").Trail.GetComponent<MeshRenderer>().enabled);
            // The slider shows the share of paint left, so one painted tile lowers it by expend
            // per cent. With expend 5 it reads 1 - 5/100 = 0.95, compared to four decimals.
            Assert.Equal(1 - EventCenter.instance.expend / 100, EventCenter.instance.slider.value, 4);
        }

        [Fact]
        public void WinGivesStarsSavesThemUnlocksAndNextPlaysOn()
        {
            Enter(1);
            PaintPath(1);
            Assert.True(Shown("gameCompleted"));
            Assert.Equal(3, StarsShown());
            // 40% is left after the whole of level 1, which is above the 35 per cent three-star
            // mark.
            Assert.Equal("40%", EventCenter.instance.remainAsset.text);
            Assert.Equal(2, PlayerPrefs.GetInt("M1_Level"));
            Assert.Equal(3, PlayerPrefs.GetInt("M1_Level1_Star"));
            Assert.Equal(EscapeType.SucceedPanel, GameSettings.instance.escapeType);
            Run("click EventCenter.Next", "wait 1");
            Assert.Equal("Scene 2", SceneManager.GetActiveScene().name);
            Assert.False(Shown("menu"));
            Assert.True(M1_GameManager.instance.gameStarted);
        }

        [Fact]
        public void EmptyMeterFailsAndTheAdOrQRevives()
        {
            Enter(1);
            // Swiping back and forth over the same tiles keeps spending paint until the meter is
            // empty.
            Run("swipe right", "swipe right", "swipe left", "swipe right", "swipe left", "wait 0.1");
            Assert.True(Shown("gameFailure"));
            Assert.False(Find<Move>().enabled);
            // Settings are opened and closed over the failure panel first. Without a rewarded ad,
            // Revive only requests the ad, and the panel stays.
            Run("click EventCenter.SettingsPressed", "click EventCenter.SettingsPanelBack", "wait 0.3", "click EventCenter.Revive", "wait 0.1");
            Assert.Equal(1, Count("callPay(ad_watch"));
            Assert.Equal(1, Count("showPauseAd"));
            Assert.True(Shown("gameFailure"));
            Assert.Equal(EscapeType.FailurePanel, GameSettings.instance.escapeType);
            // The next ad is marked as rewarded, which lets the following Revive refill the meter
            // and resume play.
            AndroidJavaObject.RewardNextAd();
            Run("click EventCenter.Revive", "wait 0.1");
            Assert.False(Shown("gameFailure"));
            Assert.Equal(1, EventCenter.instance.slider.value);
            Assert.True(Find<Move>().enabled && M1_GameManager.instance.gameStarted);
            // After the meter drains again, Q clears the failure without any ad.
            Run("swipe left", "swipe right", "swipe left", "swipe right", "swipe left", "wait 0.1", "key Q");
            Assert.False(Shown("gameFailure"));
            Assert.Equal(EscapeType.Gaming, GameSettings.instance.escapeType);
            // ReGame restarts the level, so the roller is back at its start position.
            Run("swipe left", "swipe right", "swipe left", "swipe right", "swipe left", "wait 0.1", "click EventCenter.ReGame", "wait 1");
            Assert.False(Shown("gameFailure"));
            Assert.True(Find<Move>().transform.position == new Vector3(-1, 0, 0));
            Assert.True(M1_GameManager.instance.gameStarted);
        }

        [Fact]
        public void LevelPickerShowsLocksStarsAndTheCurrentLevel()
        {
            PlayerPrefs.SetInt("M1_Level1_Star", 2);
            PlayerPrefs.SetInt("M1_Level", 2);
            Run("click GameSettings.Mode1Btn", "click EventCenter.LevelSelectBtn");
            // The asserts read holders as levels 1, 2 and 3 in that order, out of 50 level slots.
            UILevelHolder_M1[] holders = Object.FindObjectsOfType<UILevelHolder_M1>();
            Assert.Equal(50, holders.Length);
            // Level 1 saved 2 stars, so two of its star images are tinted away from white.
            Assert.Equal(2, holders[0].star.Count(s => s.color != Color.white));
            Assert.Equal("current_level", holders[1].border.sprite.name);
            Assert.Equal("other_level", holders[0].border.sprite.name);
            Assert.False(holders[2].isUnLock);
            // Level 3 is still locked, so its LoadLevel click changes nothing, and closing the
            // picker leaves the saved level 2 with its menu.
            Run("click UILevelHolder_M1.LoadLevel 3", "click EventCenter.LevelPanelBack", "wait 0.3");
            Assert.Equal("Scene 2", SceneManager.GetActiveScene().name);
            Assert.True(Shown("menu"));
            Assert.False(Shown("levelPanel"));
            Run("click EventCenter.LevelSelectBtn", "click UILevelHolder_M1.LoadLevel 1", "wait 1");
            Assert.Equal("Scene 1", SceneManager.GetActiveScene().name);
            Assert.True(M1_GameManager.instance.gameStarted);
        }

        [Fact]
        public void SettingsPanelAndHome()
        {
            Enter(1);
            Run("click EventCenter.SettingsPressed");
            Assert.True(Shown("settingsMenu"));
            Assert.Equal(EscapeType.Setup, GameSettings.instance.escapeType);
            Run("click EventCenter.SettingsPanelBack", "wait 0.2");
            Assert.False(Shown("settingsMenu"));
            Assert.Equal(EscapeType.Gaming, GameSettings.instance.escapeType);
            Run("click EventCenter.Home", "wait 0.3");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.Equal(EscapeType.Home, GameSettings.instance.escapeType);
            // Going home must not leave a second GameSettings object, and the background music is
            // expected to have started twice in all.
            Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "GameSettings");
            Assert.Equal(2, Count("Bg plays bgm"));
        }

        [Fact]
        public void Rules_CostRisesByATenthFromLevel18()
        {
            Enter(17);
            Assert.Equal(EventCenter.instance.expendColroPer.expendColroPer[16], EventCenter.instance.expend);
            Enter(18);
            // The cost table is indexed from zero, so level 17 reads entry 16 as it is. From level
            // 18 a tenth is added on top, giving entry 17 plus 0.1.
            Assert.Equal(EventCenter.instance.expendColroPer.expendColroPer[17] + 0.1f, EventCenter.instance.expend);
        }

        [Fact]
        public void Rules_StarsAt35And18PercentLeftAndTheBestIsKept()
        {
            Enter(1);
            // Each tuple is paint spent, stars shown and stars saved. 82.5 spent leaves 17.5 per
            // cent for one star, 82 leaves 18 for two, and 65 leaves 35 for three. The last 82.5
            // run shows one star, but the saved 3 is kept.
            foreach ((float spent, int stars, int kept) in new[] { (82.5f, 1, 1), (82f, 2, 2), (65.5f, 2, 2), (65f, 3, 3), (82.5f, 1, 3) })
            {
                // UpdateSlider adds to what was already spent, so the scene is reloaded to give
                // each case a full meter.
                Run("load Scene 1");
                EventCenter.instance.UpdateSlider(spent);
                EventCenter.instance.ShowWinPanel();
                Assert.Equal(stars, StarsShown());
                Assert.Equal(kept, PlayerPrefs.GetInt("M1_Level1_Star"));
            }
        }

        [Fact]
        public void Rules_OnlyTheFurthestLevelUnlocksTheNext()
        {
            PlayerPrefs.SetInt("M1_Level", 3);
            // Level 1 is replayed while level 3 is the furthest, so winning it must leave M1_Level
            // at 3, and Next goes on to level 3.
            Run("click GameSettings.Mode1Btn", "click EventCenter.LevelSelectBtn", "click UILevelHolder_M1.LoadLevel 1", "wait 1");
            PaintPath(1);
            Assert.Equal(3, PlayerPrefs.GetInt("M1_Level"));
            Run("click EventCenter.Next", "wait 1");
            Assert.Equal("Scene 3", SceneManager.GetActiveScene().name);
            PaintPath(3);
            Assert.Equal(4, PlayerPrefs.GetInt("M1_Level"));
        }

        [Fact]
        public void Rules_BarTurnsYellowAt35AndRedAt18PercentAndWhiteOnRevive()
        {
            Enter(1);
            Image fill = EventCenter.instance.slider.transform.GetChild(0).GetComponent<Image>();
            // Calls add up. 64.9 spent leaves 35.1 per cent and stays white. 0.1 more makes 65
            // spent and 35 left, which turns the bar yellow. 17 more makes 82 spent and 18 left,
            // which turns it red.
            EventCenter.instance.UpdateSlider(64.9f);
            Assert.True(fill.color == Color.white);
            EventCenter.instance.UpdateSlider(0.1f);
            Assert.True(fill.color == new Color(1, 1, 0, 0.5f));
            EventCenter.instance.UpdateSlider(17);
            Assert.True(fill.color == new Color(1, 0, 0, 0.5f));
            Run("key Q");
            Assert.True(fill.color == Color.white);
        }
    }
}
