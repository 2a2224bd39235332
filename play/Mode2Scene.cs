using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>"M2_Level": mode 2's round, one scene for every level.</summary>
        static void Mode2()
        {
            M2_GameManager manager = Add<M2_GameManager>("GameManager", null);
            ParticleSystem water = WaterRound(manager, out Transform target);
            water.gameObject.AddComponent<WaterParticle>();
            HoseControl hose = water.transform.parent.gameObject.AddComponent<HoseControl>();
            hose.water = water;
            hose.target = target;

            manager.houseAsset = new HouseAsset { houseAsset = Enumerable.Range(1, 18).Select(HousePrefab).ToArray() };
            Add<LevelManager>("LevelManager", null).levelList = Enumerable.Range(0, 51).Select(i => new LevelData { HouseID = (i + 17) % 18 + 1 }).ToArray();
        }

        /// <summary>House n of the house asset, with its blots.</summary>
        static GameObject HousePrefab(int n)
        {
            GameObject house = Engine.Asset(House(null));
            house.name = "House " + n;
            BlotSpawn spawn = house.AddComponent<BlotSpawn>();
            spawn.blotPrefab = Engine.Asset(Obj("Blot", null));
            spawn.blotPrefab.AddComponent<BlotTrigger>();
            spawn.blotPrefab.AddComponent<Collider>().radius = 0.6f;
            return house;
        }

        /// <summary>
        /// The round's camera, UI and hose, shared by modes 2 and 3; the fields have the same names
        /// in both managers. The menu covers the screen; the bar and the settings button have their
        /// screen rects at the top.
        /// </summary>
        static ParticleSystem WaterRound(MonoBehaviour manager, out Transform target)
        {
            Camera(new Vector3(0, 12, -35));
            Add<SwipeDetector>("SwipeDetector", null);
            Transform ui = Obj("Canvas", null).transform;
            GameObject menu = Obj("menu", ui);
            menu.AddComponent<Image>().screenRect = new Rect(0, 0, 1080, 1920);
            GameObject mainMenu = Obj("mainMenu", ui);
            Img("SettingBtn", mainMenu.transform, "setting").screenRect = new Rect(960, 1720, 100, 100);
            Set(manager, "menu", menu);
            Set(manager, "mainMenu", mainMenu);
            Set(manager, "levelText", Add<Text>("levelText", mainMenu.transform));
            Set(manager, "waterSlider", Bar(mainMenu.transform, new Rect(40, 1840, 1000, 60)));
            Set(manager, "settingsMenu", SettingsMenu(ui));
            Set(manager, "levelPanel", LevelPanel(ui, out Transform page1, out Transform page2));
            Set(manager, "setPanel_1", page1);
            Set(manager, "setPanel_2", page2);
            Set(manager, "setHolderPrefab", Holder<UILevelHolder_M2>());
            GameObject completed = Popup("completedPanel", ui);
            Set(manager, "completedPanel", completed);
            Set(manager, "stars", Stars(completed.transform));
            Set(manager, "completeText", Add<Text>("completeText", completed.transform));
            Set(manager, "starSprite", Art("star"));
            Set(manager, "failurePanel", Popup("failurePanel", ui));
            Set(manager, "gameOverConfetti", Hidden(Particle("Confetti", null, true)));
            Set(manager, "dustParticle", Engine.Asset(Particle("Dust", null, true)));
            Set(manager, "electricityParticle", Engine.Asset(Particle("Electricity", null, true)).GetComponent<ParticleSystem>());
            Set(manager, "explosionParticle", Engine.Asset(Particle("Explosion", null, true)).GetComponent<ParticleSystem>());
            Set(manager, "plane", Obj("Plane", null, new Vector3(0, 0, 4)).transform);

            Transform hose = Obj("Hose", null, new Vector3(0, 2, -22)).transform;
            target = Obj("Target", null, new Vector3(0, 5, 0)).transform;
            ParticleSystem water = Particle("Water", hose, false).GetComponent<ParticleSystem>();
            Set(manager, "waterParticle", water);
            return water;
        }

        /// <summary>
        /// The house: it turns its parent, the plane, to bring faces 2 to 4 before the hose; its
        /// electricity box is low on face 1, which looks toward the hose. Its body stops the water
        /// that passes between the blots.
        /// </summary>
        static GameObject House(Transform plane)
        {
            GameObject house = Obj("House", plane);
            HouseScript script = house.AddComponent<HouseScript>();
            script.face2Position = new Vector3(0, 90, 0);
            script.face3Position = new Vector3(0, 180, 0);
            script.face4Position = new Vector3(0, 270, 0);
            script.speed = 5;
            Obj("Body", house.transform, new Vector3(0, 4, 0)).AddComponent<Collider>().radius = 3.9f;
            GameObject box = Obj("ElectricityBox", house.transform, new Vector3(0, 1.5f, -4));
            box.tag = "ElectricityBox";
            box.AddComponent<ElectricityBox>();
            box.AddComponent<Collider>();
            return house;
        }
    }
}
