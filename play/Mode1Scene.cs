/*
 * Builds the scene for mode-1 level N: the camera and swipe input, the canvas fields EventCenter
 * reads, a game manager, and a house whose child tiles form a snaking trigger path ahead of the
 * player. TileCount, TilePosition and TileCost derive the path length, layout and per-tile paint
 * cost from the level number. The cost table is filled for all 50 levels, whichever one is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>The number of tiles of a mode-1 level: longer in later levels.</summary>
        public static int TileCount(int level)
        {
            // Integer division adds one tile every two levels: level 1 has 3, levels 2 and 3 have
            // 4, and level 50 has 28.
            return 3 + level / 2;
        }

        /// <summary>The tiles of a level lie in a path five wide, turning up at each end.</summary>
        public static Vector3 TilePosition(int tile)
        {
            int row = tile / 5;
            // Even rows run left to right and odd rows right to left, so tile 7 is in row 1 at x =
            // 4 - 2 = 2.
            return new Vector3(row % 2 == 0 ? tile % 5 : 4 - tile % 5, row, 0);
        }

        /// <summary>The paint that each tile of a level costs: the whole path leaves 39.5 % in level 1, 15 % in level 50.</summary>
        static float TileCost(int level)
        {
            // For level 50 this is (60 + 25) / 28, about 3.04 per tile; for level 1, 60.5 / 3,
            // about 20.17.
            return (60 + level / 2f) / TileCount(level);
        }

        /// <summary>"Scene N": mode 1's level N.</summary>
        static void Mode1(int level)
        {
            Camera(new Vector3(2, 3, -12));
            Add<SwipeDetector>("SwipeDetector", null);
            EventCenter center = Add<EventCenter>("Canvas", null);
            Transform ui = center.transform;
            center.menu = Obj("menu", ui);
            center.mainPanel = Obj("mainPanel", ui);
            center.levelText = Add<Text>("levelText", center.mainPanel.transform);
            center.slider = Bar(center.mainPanel.transform);
            center.settingsMenu = SettingsMenu(ui);
            center.levelPanel = LevelPanel(ui, out center.setPanel_1, out center.setPanel_2);
            center.setHolderPrefab = Holder<UILevelHolder_M1>();
            center.gameCompleted = Popup("gameCompleted", ui);
            center.stars = Stars(center.gameCompleted.transform);
            center.starSprite = Art("star");
            center.remainAsset = Add<Text>("remainAsset", center.gameCompleted.transform);
            center.gameFailure = Popup("gameFailure", ui);
            center.expendColroPer = new ExpendColroPer { expendColroPer = new float[50] };
            for (int i = 0; i < 50; i++)
            {
                // Index i holds the cost for level i + 1.
                center.expendColroPer.expendColroPer[i] = TileCost(i + 1);
            }

            M1_GameManager manager = Add<M1_GameManager>("M1_GameManager", null);
            manager.gameOverConfetti = Hidden(Particle("Confetti", manager.transform, true));

            Transform house = Add<House>("House", null).transform;
            // Tile names count from 1 while positions count from 0, so "Tile 1" sits at the
            // origin.
            for (int i = 0; i < TileCount(level); i++)
            {
                GameObject tile = Obj("Tile " + (i + 1), house, TilePosition(i));
                tile.AddComponent<GameComplete>();
                Collider trigger = tile.AddComponent<Collider>();
                trigger.isTrigger = true;
                trigger.radius = 0.3f;
            }
            // The player starts one unit left of Tile 1.
            GameObject player = Obj("Player", null, new Vector3(-1, 0, 0));
            player.tag = "Player";
            player.AddComponent<Move>();
            player.AddComponent<SwipeLogger>();
            player.AddComponent<Collider>().radius = 0.3f;

            GameObject trail = Obj("Trail", null);
            // The trail's renderer starts off, and the object is turned into an asset and
            // registered under the name "Trail".
            trail.AddComponent<MeshRenderer>().enabled = false;
            Engine.AddResource("Trail", Engine.Asset(trail));
            Fixed.LoadExampleAsset();
        }
    }
}
