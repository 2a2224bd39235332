using System.Linq;
using Es.InkPainter;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>
        /// "M3_Level": mode 2's round with a colour emitter. The hose's HoseControl is off: the
        /// manager looks it up for the camera flight and the revive.
        /// </summary>
        static void Mode3()
        {
            M3_GameManager manager = Add<M3_GameManager>("GameManager", null);
            ParticleSystem emitter = WaterRound(manager, out Transform target);
            GameObject hose = emitter.transform.parent.gameObject;
            ColorControl color = hose.AddComponent<ColorControl>();
            color.color = emitter;
            color.target = target;
            HoseControl water = hose.AddComponent<HoseControl>();
            water.water = emitter;
            water.target = target;
            water.enabled = false;
            House(manager.plane).GetComponent<HouseScript>().enabled = false;
        }

        /// <summary>"Paint": the house's white texture before the camera, painted by DrawLine and DrawLine1.</summary>
        static void Paint()
        {
            Camera(new Vector3(0, 0, -10));
            GameObject house = Obj("House", null);
            house.transform.localScale = new Vector3(8, 8, 1);
            Texture2D texture = new Texture2D(32, 32, TextureFormat.RGBA32, false);
            texture.SetPixels(Enumerable.Repeat(Color.white, 32 * 32).ToArray());
            house.AddComponent<MeshRenderer>().material = new Material { name = "House (Instance)", mainTexture = texture };
            house.AddComponent<MeshCollider>();
            InkCanvas ink = house.AddComponent<InkCanvas>();
            GameObject painter = Obj("Painter", null);
            DrawLine line = painter.AddComponent<DrawLine>();
            line.m_obj = house;
            line.ink = ink;
            DrawLine1 line1 = painter.AddComponent<DrawLine1>();
            line1.m_obj = house;
            line1.ink = ink;
        }
    }
}
