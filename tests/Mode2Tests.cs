/*
 * Mode-two tests aim a hose with scripted pointer commands and check that spraying removes blots,
 * turns the house face by face, drains the water tank and ends in a win or a failure. Aim turns a
 * target point into a pointer move, and CleanFace and CleanHouse chain it over each face's blots.
 * Water writes the remaining water straight into the manager. PlayerPrefs keys M2_Level and
 * M2_LevelN_Star hold the furthest level and the best stars, so tests set them before entering.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class Mode2Tests : GameTest
    {
        static M2_GameManager Manager
        {
            get { return M2_GameManager.instance; }
        }

        static void Enter(int savedLevel)
        {
            PlayerPrefs.SetInt("M2_Level", savedLevel);
            Run("click GameSettings.Mode2Btn", "click M2_GameManager.GameStart", "wait 1");
        }

        /// <summary>Drags the hose's target to a point of the z = 0 plane, where the front face's blots are.</summary>
        static void Aim(float x, float y)
        {
            // The pointer moves by the gap between the wanted point and the current target, at 50
            // pixels per unit in x and 35 in y. With the target at (0, 0), Aim(-3, 3) moves the
            // pointer 150 pixels left and 105 up. Because the move is relative, it relies on the
            // target having followed the previous move.
            Vector3 target = Object.FindObjectOfType<HoseControl>().target.position;
            Run("move " + (Input.mousePosition.x + (x - target.x) * 50) + " " + (Input.mousePosition.y + (y - target.y) * 35));
        }

        /// <summary>Washes the two blots in front, then waits for the house to turn.</summary>
        static void CleanFace()
        {
            // The press starts the spray, and each of the front face's two blots gets 0.2 s of
            // water. The three-second wait covers the house's turn to the next face.
            Run("press 540 960");
            Aim(-3, 3);
            Run("wait 0.2");
            Aim(-1, 3);
            Run("wait 0.2", "release", "wait 3");
        }

        static void CleanHouse()
        {
            // Four faces are cleaned, each after the previous turn has brought it to the front.
            for (int face = 0; face < 4; face++)
            {
                CleanFace();
            }
            Run("wait 0.5");
        }

        static void Water(float left)
        {
            // waterAsset is private, so reflection sets it. If the field were renamed, GetField
            // would return null and SetValue would throw.
            typeof(M2_GameManager).GetField("waterAsset", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Manager, left);
        }

        [Fact]
        public void EntryAtTheSavedLevelWithItsHouse()
        {
            PlayerPrefs.SetInt("M2_Level", 5);
            Run("click GameSettings.Mode2Btn");
            Assert.Equal("关卡 5", Manager.levelText.text);
            Assert.True(Shown("House 5(Clone)"));
            Assert.Equal(8, GameObject.FindObjectsOfType<BlotTrigger>().Length);
            Assert.True(Shown("menu"));
            Assert.False(Manager.gaming);
        }

        [Fact]
        public void DragAimsAndSpraysBlotsOffAndACleanFaceTurnsTheHouse()
        {
            Enter(1);
            // The camera may still be moving toward its play position, so a distance under 0.3 is
            // accepted.
            Assert.True(Camera.main.transform.position == new Vector3(0, 7.2f, -25) || Vector3.Distance(Camera.main.transform.position, new Vector3(0, 7.2f, -25)) < 0.3f);
            // A press near the top-right corner must not start the water.
            Run("press 1000 1760", "wait 0.1", "release");
            Assert.Equal(0, Count("Water plays"));
            Run("press 540 960");
            Aim(-3, 3);
            Run("wait 0.04");
            // After 0.04 s of spray, the particle has started once, the tank has begun to drain
            // and at least one blot is below 5.
            Assert.Equal(1, Count("[particle] Water plays"));
            Assert.True(Manager.waterSlider.value < 1);
            Assert.Contains(GameObject.FindObjectsOfType<BlotTrigger>(), b => b.Dirty < 5);
            Run("wait 0.16");
            Aim(-1, 3);
            Run("wait 0.2", "release", "wait 3");
            // Cleaning face 1 moves the house on to face 2, with the plane turned 90 degrees about
            // y.
            Assert.Equal(2, HouseScript.instance.CurrentFace);
            Assert.Equal(90, Manager.plane.eulerAngles.y, 0);
        }

        [Fact]
        public void WinGivesStarsUnlocksAndNextPlaysOn()
        {
            Enter(1);
            CleanHouse();
            Run("wait 3");
            Assert.True(Shown("completedPanel"));
            Assert.Equal(3, Manager.stars.Count(s => s.sprite.name == "star"));
            Assert.Equal(2, PlayerPrefs.GetInt("M2_Level"));
            Assert.Equal(3, PlayerPrefs.GetInt("M2_Level1_Star"));
            // Escape on the completed panel starts level 2 as Next would.
            Run("key Escape", "wait 1");
            Assert.Equal("关卡 2", Manager.levelText.text);
            Assert.True(Manager.gaming);
        }

        [Fact]
        public void EmptyTankAndTheElectricityBoxFailAndTheAdOrWRevives()
        {
            Enter(1);
            // Spraying toward the bottom edge hits nothing, so only the tank runs down. It must
            // still hold water at 99 s and be empty by 100.1 s.
            Run("press 540 960", "move 540 1800", "wait 99");
            Assert.False(Shown("failurePanel"));
            Run("wait 1.1", "release");
            Assert.True(Shown("failurePanel"));
            Run("click M2_GameManager.Revive", "wait 0.1");
            Assert.True(Shown("failurePanel"));
            Assert.Equal(EscapeType.FailurePanel, GameSettings.instance.escapeType);
            AndroidJavaObject.RewardNextAd();
            Run("click M2_GameManager.Revive", "wait 0.1");
            Assert.False(Shown("failurePanel"));
            Assert.Equal(1, Manager.waterSlider.value);
            Run("press 540 960");
            // Aiming at (0, 1.5) hits the electricity box. Its effect plays at once, the explosion
            // follows 1.5 s later, and the failure panel 1.5 s after that.
            Aim(0, 1.5f);
            Run("wait 0.2", "release");
            Assert.Equal(1, Count("Electricity(Clone) plays"));
            Run("wait 1.5");
            Assert.Equal(1, Count("Explosion(Clone) plays"));
            Run("wait 1.5");
            Assert.True(Shown("failurePanel"));
            Run("key W");
            Assert.False(Shown("failurePanel"));
            Assert.True(Manager.gaming);
            // ReGame restarts without playing the electricity effect again, so its count stays at
            // one.
            Run("click M2_GameManager.ReGame", "wait 0.1");
            Assert.Equal(1, Count("Electricity(Clone) plays"));
            Assert.True(Manager.gaming);
        }

        [Fact]
        public void LevelPickerSettingsBackKeyAndHome()
        {
            Enter(2);
            Run("click M2_GameManager.LevelSelectBtn");
            Assert.True(Shown("levelPanel"));
            // Escape closes the open panel, first the level picker and then settings. Only with
            // none open does it bring the menu back.
            Run("key Escape", "wait 0.2");
            Assert.False(Shown("levelPanel"));
            Run("click M2_GameManager.SettingsPressed");
            Assert.Equal(EscapeType.Setup, GameSettings.instance.escapeType);
            Run("key Escape", "wait 0.2");
            Assert.False(Shown("settingsMenu"));
            Assert.Equal(EscapeType.Gaming, GameSettings.instance.escapeType);
            Run("key Escape");
            Assert.True(Shown("menu"));
            // At saved level 2, level 3 is locked, so that click is ignored and level 1 loads.
            Run("click M2_GameManager.LevelSelectBtn", "click UILevelHolder_M2.LoadLevel 3", "click UILevelHolder_M2.LoadLevel 1", "wait 1");
            Assert.Equal("关卡 1", Manager.levelText.text);
            Assert.True(Manager.gaming);
            Run("click M2_GameManager.Home", "wait 0.2");
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RRampsTheWaterSpeed()
        {
            // R is pressed before GameStart. The spray's start speed begins under 5 and reaches 40
            // within a second.
            Run("click GameSettings.Mode2Btn", "key R");
            Assert.True(Manager.waterParticle.main.startSpeed.constant < 5);
            Run("wait 1");
            Assert.Equal(40, Manager.waterParticle.main.startSpeed.constant);
        }

        [Fact]
        public void Rules_StarsAt35And18PercentLeftAndTheBestIsKept()
        {
            Enter(1);
            // Each tuple is water left, stars shown and best saved. Below 18 gives one star, 18 to
            // 34.9 gives two, and 35 gives three. A later one-star run keeps the saved 3.
            foreach ((float left, int stars, int kept) in new[] { (17.9f, 1, 1), (18f, 2, 2), (34.9f, 2, 2), (35f, 3, 3), (17.9f, 1, 3) })
            {
                // Reloading and starting again refills the tank, and Water then overwrites it with
                // the case's value.
                Run("load M2_Level", "click M2_GameManager.GameStart");
                Water(left);
                // GameCompleted is started directly, and the 3.1 s wait lets it award the stars.
                Manager.StartCoroutine("GameCompleted");
                Run("wait 3.1");
                Assert.Equal(stars, Manager.stars.Count(s => s.sprite.name == "star"));
                Assert.Equal(kept, PlayerPrefs.GetInt("M2_Level1_Star"));
            }
        }

        [Fact]
        public void Rules_OnlyTheFurthestLevelUnlocksAndNextGoesThere()
        {
            PlayerPrefs.SetInt("M2_Level", 3);
            Run("click GameSettings.Mode2Btn", "click M2_GameManager.LevelSelectBtn", "click UILevelHolder_M2.LoadLevel 1", "wait 1");
            // Winning level 1 while level 3 is furthest keeps M2_Level at 3, and Next jumps to
            // level 3.
            Manager.StartCoroutine("GameCompleted");
            Run("wait 3.1");
            Assert.Equal(3, PlayerPrefs.GetInt("M2_Level"));
            Run("click M2_GameManager.Next", "wait 1");
            Assert.Equal("关卡 3", Manager.levelText.text);
            Manager.StartCoroutine("GameCompleted");
            Run("wait 3.1", "click M2_GameManager.Next");
            Assert.Equal(4, PlayerPrefs.GetInt("M2_Level"));
            Assert.Equal(4, M2_GameManager.initLevel);
        }

        [Fact]
        public void Rules_FromLevel19HouseIdPicksTheHouseAnd20Blots()
        {
            PlayerPrefs.SetInt("M2_Level", 19);
            Run("click GameSettings.Mode2Btn");
            // Level 19 uses house 1 again, but with 20 blots.
            Assert.True(Shown("House 1(Clone)"));
            Assert.Equal(20, GameObject.FindObjectsOfType<BlotTrigger>().Length);
        }

        [Fact]
        public void Rules_ABlotGoesAtDirty0AndAFaceTurnsOnlyWhenClean()
        {
            Enter(1);
            Run("press 540 960");
            Aim(-3, 3);
            Run("wait 0.02");
            // The blot being hit is the face-1 blot whose Dirty is already below 5. The loop waits
            // in 0.02 s steps until it reaches 1.
            BlotTrigger blot = GameObject.FindGameObjectsWithTag("Blot_Face1").Select(b => b.GetComponent<BlotTrigger>()).First(b => b.Dirty < 5);
            while (blot.Dirty > 1)
            {
                Run("wait 0.02");
            }
            // Assert.True on a Unity object uses its implicit bool, which turns false once the
            // object is destroyed. The blot still exists at Dirty 1 and is gone one step later.
            Assert.True(blot);
            Run("wait 0.02");
            Assert.False(blot);
            Run("release", "wait 3");
            // One face-1 blot is left, so the house stays on face 1.
            Assert.Equal(1, HouseScript.instance.CurrentFace);
            Assert.Single(HouseScript.instance.currentFaceBlotsList);
        }

        [Fact]
        public void Rules_TheThirdHitOnTheBoxIsTheAccidentAndWResetsIt()
        {
            Enter(1);
            ElectricityBox box = Object.FindObjectOfType<ElectricityBox>();
            Run("press 540 960");
            Aim(0, 1.5f);
            // Touch counts the hits down. Play continues at 1 and stops on the next hit.
            while (box.Touch > 1)
            {
                Run("wait 0.02");
            }
            Assert.True(Manager.gaming);
            Run("wait 0.02", "release");
            Assert.False(Manager.gaming);
            // W resets the box to three hits, refills the tank, turns the bar white and puts the
            // hose target back at (0, 0, 2).
            Run("wait 3", "key W");
            Assert.Equal(3, box.Touch);
            Assert.Equal(1, Manager.waterSlider.value);
            Assert.True(Manager.waterSlider.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color == Color.white);
            Assert.True(Object.FindObjectOfType<HoseControl>().target.position == new Vector3(0, 0, 2));
        }
    }
}
